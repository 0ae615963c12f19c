"""Device stand-in's EKLZ mode, not the real unit: plays the EKLZ unit on the pseudo-terminal.

Frames both ways: 0x02, length, body, XOR of the length and body bytes; a reply body starts with
the result code. A frame that fails its check gets no reply. Every command is answered from what
it carried and what the unit holds: number, activation, open shift and document, shift number,
totals, KPK counter, technician password and the report being read (0x08 when it has no more lines).
"""
import os

VERSION = b"V_01.10.14"
OPERATIONS = {0x10: "ПРОДАЖА", 0x11: "ПОКУПКА", 0x12: "ВОЗВРАТ ПРОДАЖИ", 0x13: "ВОЗВРАТ ПОКУПКИ"}
# Parameter bytes of each command code; the free-text command 0x23 takes two or more.
LENGTHS = {0x01: 0, 0x02: 0, 0x03: 0, 0x04: 0, 0x05: 2, 0x06: 5, 0x07: 2, 0x08: 0, 0x09: 0,
           0x0A: 0, 0x0B: 2, 0x0C: 0, 0x10: 10, 0x11: 10, 0x12: 10, 0x13: 10, 0x14: 5, 0x15: 5,
           0x16: 6, 0x17: 9, 0x18: 6, 0x19: 9, 0x1A: 18, 0x1B: 21, 0x1C: 4, 0x1D: 5, 0x1E: 0,
           0x1F: 1, 0x20: 16, 0x21: 16, 0x22: 16, 0x3C: 0, 0x94: 0}


def bcd(value, length):
    return bytes.fromhex(str(value).zfill(2 * length)[-2 * length:])


def unbcd(data):
    return int(data.hex())


def money(kopecks):
    return "%d.%02d" % divmod(kopecks, 100)


def when(data):
    return "%02x.%02x.20%02x %02x:%02x" % (data[2], data[1], data[0], data[3], data[4])


class Unit:
    def __init__(self, number=0, password=None):
        self.number = number
        self.password = password
        self.tech = False
        self.activation = None  # lines of the activation report once activated
        self.kpk = 0
        self.shift = 1  # the open shift's number, or the next one's
        self.shift_open = False
        self.document = None  # code of the open document's operations
        self.document_total = 0
        self.totals = [0, 0, 0, 0]
        self.closed = {}  # shift number -> its totals
        self.strip = {}  # shift number -> control strip lines
        self.last = bytes(5)  # date and time of the last document
        self.report = None  # lines of the report being read

    def handle(self, body):
        code, data = body[0], body[1:]
        if code == 0x23 and len(data) >= 2 or LENGTHS.get(code) == len(data):
            return getattr(self, "do_%02x" % code)(data)
        return b"\x01"

    def start_report(self, lines):
        self.report = [line.encode("cp866") for line in lines or []]
        return self.do_09(b"")

    def shift_totals(self, number):
        if number == self.shift and self.shift_open:
            return self.totals
        return self.closed.get(number)

    def shift_lines(self, number, totals):
        return ["СМЕНА %04d" % number] + ["%s %s" % (name, money(total)) for name, total in zip(OPERATIONS.values(), totals)]

    def do_01(self, data):
        return b"\0" + VERSION + b"\0"

    def do_02(self, data):
        status = (self.document or 0x10) - 0x10 | (12 if self.activation else 0) | (16 if self.report else 0)
        status |= (32 if self.document else 0) | (64 if self.shift_open else 0)
        return bytes([0, status]) + self.last + bcd(self.number, 5) + bcd(self.document_total, 5) + bcd(self.kpk, 4)

    def do_03(self, data):
        return b"\0" + self.shift.to_bytes(2, "big") + b"".join(bcd(total, 6) for total in self.totals)

    def do_04(self, data):
        self.report = None
        return b"\0"

    def do_05(self, data):
        number = int.from_bytes(data, "big")
        totals = self.shift_totals(number)
        return self.start_report(totals and self.shift_lines(number, totals))

    def do_06(self, data):
        first, last = int.from_bytes(data[1:3], "big"), int.from_bytes(data[3:5], "big")
        shifts = [(n, self.shift_totals(n)) for n in range(first, last + 1) if self.shift_totals(n)]
        if not shifts or data[0]:
            return self.start_report(sum((self.shift_lines(n, totals) for n, totals in shifts), []))
        totals = [sum(column) for column in zip(*(totals for n, totals in shifts))]
        return self.start_report(["СМЕНЫ %04d-%04d" % (first, last)] + self.shift_lines(last, totals)[1:])

    def do_07(self, data):
        return self.start_report(self.strip.get(int.from_bytes(data, "big")))

    def do_08(self, data):
        return self.start_report(self.activation)

    def do_09(self, data):
        if not self.report:
            return b"\x08"
        return b"\0" + self.report.pop(0)

    do_0a, do_0b, do_0c = do_08, do_07, do_09

    def operation(self, code, amount, line):
        if not self.activation or self.document not in ((None, code) if code in OPERATIONS else OPERATIONS):
            return b"\x02"
        if self.document_total + amount < 0:
            return b"\x09"
        if not self.shift_open:
            self.shift_open = True
            self.strip[self.shift] = []
        self.document = self.document or code
        self.document_total += amount
        self.totals[self.document - 0x10] += amount
        self.strip[self.shift].append(line)
        return b"\0"

    def do_10(self, data, code=0x10):
        amount = unbcd(data[5:10])
        line = "%s %02x %d.%03d %s" % (OPERATIONS[code], data[0], *divmod(unbcd(data[1:5]), 1000), money(amount))
        return self.operation(code, amount, line)

    def do_11(self, data):
        return self.do_10(data, 0x11)

    def do_12(self, data):
        return self.do_10(data, 0x12)

    def do_13(self, data):
        return self.do_10(data, 0x13)

    def do_14(self, data):
        return self.operation(0x14, unbcd(data), "НАДБАВКА " + money(unbcd(data)))

    def do_15(self, data):
        return self.operation(0x15, -unbcd(data), "СКИДКА " + money(unbcd(data)))

    def do_16(self, data):
        if not self.document:
            return b"\x02"
        self.kpk += 1
        kpk = " КПК %06d" % unbcd(data[6:]) if data[6:] else ""
        self.strip[self.shift].append("ИТОГ %s %s КПК%08d%s" % (money(self.document_total), when(data), self.kpk, kpk))
        self.document, self.document_total, self.last = None, 0, data[:5]
        return b"\0"

    do_17 = do_16

    def do_18(self, data):
        if not self.shift_open or self.document:
            return b"\x02"
        self.kpk += 1
        self.closed[self.shift], self.totals = self.totals, [0, 0, 0, 0]
        self.shift, self.shift_open, self.last = self.shift + 1, False, data[:5]
        return b"\0"

    do_19 = do_18

    def do_1a(self, data):
        if self.activation:
            return b"\x02"
        if data[17] not in (16, 40):
            return b"\x01"
        self.kpk += 1
        self.last = data[:5]
        self.activation = ["АКТИВИЗАЦИЯ " + when(data), "РНМ %012d" % unbcd(data[5:11]), "ИНН %012d" % unbcd(data[11:17]),
                           "ЭКЛЗ %010d" % self.number, "КПК%08d" % self.kpk]
        if data[18:]:
            self.activation.append("КПК %06d" % unbcd(data[18:]))
        return b"\0"

    do_1b = do_1a

    def do_1c(self, data):
        if self.activation:
            return b"\x02"
        self.kpk = unbcd(data)
        return b"\0"

    def do_1d(self, data):
        if self.activation:
            return b"\x02"
        self.number = unbcd(data)
        return b"\0"

    def do_1e(self, data):
        if not self.tech:
            return b"\x02"
        self.__init__(self.number, self.password)
        return b"\0"

    def do_1f(self, data):
        return b"\0" if data[0] <= 6 else b"\x01"

    def do_20(self, data):
        if self.password not in (None, unbcd(data)):
            return b"\x01"
        self.password, self.tech = unbcd(data), True
        return b"\0"

    def do_21(self, data):
        if not self.tech:
            return b"\x02"
        self.password = unbcd(data)
        return b"\0"

    def do_22(self, data):
        if self.password != unbcd(data):
            return b"\x01"
        self.password, self.tech = None, False
        return b"\0"

    def do_23(self, data):
        if not self.activation:
            return b"\x02"
        if data[0] not in range(0x10, 0x17):
            return b"\x01"
        self.strip.setdefault(self.shift, []).append(data[2:].decode("cp866"))
        return b"\0"

    def do_3c(self, data):
        return b"\0"

    def do_94(self, data):
        return b"\0" + b"%010d  " % self.number


def xor(data):
    result = 0
    for byte in data:
        result ^= byte
    return result


def read(fd, count):
    data = b""
    while len(data) < count:
        data += os.read(fd, count - len(data))
    return data


def serve(fd, args):
    unit = Unit()
    while True:
        if read(fd, 1) != b"\x02":
            continue
        length = read(fd, 1)
        body = read(fd, length[0])
        if read(fd, 1)[0] != xor(length + body):
            continue
        reply = bytes([args.result]) if args.result else unit.handle(body) if body else b"\x01"
        os.write(fd, bytes([2, len(reply)]) + reply + bytes([xor(bytes([len(reply)]) + reply)]))
