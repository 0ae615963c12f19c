"""Device stand-in's fiscal-storage mode, not the real unit: plays the fiscal storage for device.py.

Frames both ways: 0x04, data length (2 bytes, little-endian), data, CRC-16/CCITT (polynomial 0x1021,
start 0xFFFF, low byte first) over the length and data. Request data is the command code and its
parameters; reply data is the result code and the answer. A frame with a wrong CRC, an unknown
command or parameters of the wrong length answer code 1; a wrong technician password answers 2.
With --result CODE every reply carries CODE instead of its own result (the command still runs).
"""
import datetime
import os
import struct
import sys
import time

PASSWORD = 1234  # the technician password the unit starts with


def crc16(data):
    crc = 0xFFFF
    for byte in data:
        crc ^= byte << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021 if crc & 0x8000 else crc << 1) & 0xFFFF
    return crc


def frame(data):
    body = struct.pack("<H", len(data)) + data
    return b"\x04" + body + struct.pack("<H", crc16(body))


def bcd(data):
    """The password requests' 16 packed-decimal bytes as a number."""
    return int(data.hex())


class Unit:
    def __init__(self):
        self.serial = b"9999078900001234"
        self.version = b"fs-stand-in 1.0".ljust(16, b"\0")
        self.software_type = 0  # the debug/MGM build
        self.phase = 1  # ready for fiscalization
        self.shift_open = 0
        self.last_document = 0
        self.next_shift = 1
        self.next_fp = 1
        self.settings = (0, 0)  # OFD ISM, log
        self.password = PASSWORD  # None once deleted: then any password is taken
        self.session = False

    def answer(self, data):
        command = COMMANDS.get(data[0]) if data else None
        if command is None or len(data) - 1 != command[0]:
            return b"\x01"
        return command[1](self, data[1:])

    def read_status(self, _):
        now = datetime.datetime.now()
        return (bytes([0, self.phase, 0, 0, self.shift_open, 0,
                       now.year % 100, now.month, now.day, now.hour, now.minute])
                + self.serial + struct.pack("<I", self.last_document))

    def read_serial_number(self, _):
        return b"\0" + self.serial

    def read_version(self, _):
        return b"\0" + self.version + bytes([self.software_type])

    def reset_state(self, params):
        if params != b"\x16":
            return b"\x01"
        self.phase, self.shift_open, self.last_document = 1, 0, 0
        return b"\0"

    def write_serial_number(self, params):
        self.serial = params
        return b"\0"

    def open_session(self, params):
        if self.password not in (None, bcd(params)):
            return b"\x02"
        self.session = True
        return b"\0"

    def change_password(self, params):
        if not self.session:
            return b"\x02"
        self.password = bcd(params)
        return b"\0"

    def delete_password(self, params):
        if self.password not in (None, bcd(params)):
            return b"\x02"
        self.password = None
        return b"\0"

    def write_first_document_number(self, params):
        self.last_document = max(struct.unpack("<I", params)[0] - 1, 0)
        return b"\0"

    def write_next_shift_number(self, params):
        self.next_shift = struct.unpack("<H", params)[0]
        return b"\0"

    def write_next_fp(self, params):
        self.next_fp = struct.unpack("<I", params)[0]
        return b"\0"

    def write_settings(self, params):
        self.settings = tuple(params)
        return b"\0"

    def update(self, _):
        """The switch to update: nothing to do here."""
        return b"\0"

    def update_efnb1(self, _):
        """The EFN-B1 update runs long on the unit: a few seconds here."""
        time.sleep(3)
        return b"\0"


# command code: (parameter length, handler); the codes are FSCommands'
COMMANDS = {
    0x16: (1, Unit.reset_state),
    0x30: (0, Unit.read_status),
    0x31: (0, Unit.read_serial_number),
    0x33: (0, Unit.read_version),
    0xA0: (16, Unit.write_serial_number),
    0xA1: (16, Unit.open_session),
    0xA2: (16, Unit.change_password),
    0xA3: (16, Unit.delete_password),
    0xA4: (4, Unit.write_first_document_number),
    0xA5: (2, Unit.write_next_shift_number),
    0xA6: (4, Unit.write_next_fp),
    0xA7: (2, Unit.write_settings),
    0xA8: (0, Unit.update),
    0xAF: (0, Unit.update_efnb1),
}


def serve(master, args):
    def read(count):
        data = b""
        while len(data) < count:
            data += os.read(master, count - len(data))
        return data

    unit = Unit()
    while True:
        if read(1) != b"\x04":
            continue  # not a frame start: skip to the next one
        length = read(2)
        data = read(struct.unpack("<H", length)[0])
        if struct.unpack("<H", read(2))[0] != crc16(length + data):
            reply = b"\x01"
        else:
            reply = unit.answer(data)
        if args.result:
            reply = bytes([args.result]) + reply[1:]
        print("%s -> %s" % (data.hex(), reply.hex()), file=sys.stderr, flush=True)
        os.write(master, frame(reply))
