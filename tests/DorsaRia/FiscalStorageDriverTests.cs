using System;
using System.Linq;
using System.Text;
using Device;
using DorsaRia.FiscalStorage;
using DorsaRia.FiscalStorage.Protocol;
using DorsaRia.FiscalStorage.Protocol.Infrastructure;
using Xunit;

namespace DorsaRiaTests
{
    /// <summary>
    /// The fake line with fiscal-storage reply frames queued on it.
    /// </summary>
    public class FakeSerial : FakeLine
    {
        /// <summary>
        /// Each call queues one whole reply frame, so replies are consumed in the order the
        /// commands are sent.
        /// </summary>
        public FakeSerial Reply(params byte[] data)
        {
            foreach (var b in new FSMessage(data).ToBytes())
                Input.Enqueue(b);
            return this;
        }

        /// <summary>
        /// The data of each written frame: command code and parameters.
        /// </summary>
        public string Sent(int index) => BitConverter.ToString(Written[index].Skip(3).Take(Written[index].Length - 5).ToArray());
    }

    public class FiscalStorageDriverTests
    {
        private readonly FakeSerial _serial = new FakeSerial();
        private int _opened;

        private FiscalStorageDriver Driver() =>
            new FiscalStorageDriver(() => { _opened++; return _serial; }, new SerialPortSettings());

        /// <summary>
        /// Pads with NUL to 16 characters. Longer text is not cut and would shift every field after
        /// it.
        /// </summary>
        private static byte[] Ascii16(string text) => Encoding.ASCII.GetBytes(text.PadRight(16, '\0'));

        private static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        [Fact]
        public void ReadsVersionSerialNumberAndState()
        {
            // Replies come in command order: version (result, 16-character text, software type),
            // serial number, then state. The last four state bytes 10-27-00-00 read little-endian
            // give 0x2710 = 10000 for FDNumber.
            _serial.Reply(Concat(new byte[] { 0 }, Ascii16("FS 1.2"), new byte[] { 0 }))
                .Reply(Concat(new byte[] { 0 }, Ascii16("9999078900001234")))
                .Reply(Concat(new byte[] { 0, 3, 0, 0, 1, 0, 26, 12, 13, 18, 59 }, Ascii16("9999078900001234"), new byte[] { 0x10, 0x27, 0, 0 }));
            var driver = Driver();

            var version = driver.ReadSoftwareVersion();
            var serialNumber = driver.ReadSerialNumber();
            var state = driver.ReadState();

            Assert.Equal("FS 1.2", version.Version);
            Assert.True(version.IsMgm);
            Assert.Equal("9999078900001234", serialNumber);
            Assert.Equal(3, state.LifetimeFlags);
            Assert.Equal("9999078900001234", state.SerialNumber);
            Assert.Equal(10000u, state.FDNumber);
            Assert.Equal(1, state.ShiftState);
            Assert.Equal(new[] { "33", "31", "30" }, new[] { _serial.Sent(0), _serial.Sent(1), _serial.Sent(2) });
            // One factory call for three commands means the driver keeps the line it opened.
            Assert.Equal(1, _opened);
        }

        [Fact]
        public void SoftwareTypeOtherThanZeroIsNotMgm()
        {
            _serial.Reply(Concat(new byte[] { 0 }, Ascii16("FS 1.2"), new byte[] { 1 }));

            Assert.False(Driver().ReadSoftwareVersion().IsMgm);
        }

        [Fact]
        public void ServiceWritesSendTheirParameters()
        {
            // A lone zero byte is a successful result with no data.
            for (var i = 0; i < 6; i++)
                _serial.Reply(0);
            var driver = Driver();

            // The serial number text is sent as its ASCII codes.
            driver.WriteSerialNumber("12");
            // Integers go little-endian. 0x01020304 is sent as 04-03-02-01, the shift number as
            // two bytes and the fp number as four.
            driver.WriteFirstDocumentNumber(0x01020304);
            driver.WriteNextShiftNumber(0x0102);
            driver.WriteNextFpNumber(7);
            // Each flag takes one byte, 1 for true.
            driver.WriteSettings(true, false);
            driver.ResetState();

            Assert.Equal("A0-31-32", _serial.Sent(0));
            Assert.Equal("A4-04-03-02-01", _serial.Sent(1));
            Assert.Equal("A5-02-01", _serial.Sent(2));
            Assert.Equal("A6-07-00-00-00", _serial.Sent(3));
            Assert.Equal("A7-01-00", _serial.Sent(4));
            Assert.Equal("16-16", _serial.Sent(5));
        }

        [Fact]
        public void PasswordCommandsSendThePassword()
        {
            _serial.Reply(0).Reply(0).Reply(0);
            var driver = Driver();

            driver.OpenSession(new EklzPassword(1234));
            driver.ChangePassword(new EklzPassword(5678));
            driver.DeletePassword(new EklzPassword(5678));

            // Fourteen zero bytes precede the password. 1234 is sent as 12-34, two decimal digits
            // per byte, for 16 bytes in all.
            var zeros = new StringBuilder().Insert(0, "-00", 14).ToString();
            Assert.Equal("A1" + zeros + "-12-34", _serial.Sent(0));
            Assert.Equal("A2" + zeros + "-56-78", _serial.Sent(1));
            Assert.Equal("A3" + zeros + "-56-78", _serial.Sent(2));
        }

        /// <summary>
        /// The top bit of the result is dropped from ErrorCode, so 0x81 and 0x82 behave as 1 and 2.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(0x81)]
        [InlineData(0x82)]
        public void OpenSessionRefusedPointsAtThePassword(byte code)
        {
            _serial.Reply(code);

            var exc = Assert.Throws<FSErrorException>(() => Driver().OpenSession(new EklzPassword(1)));

            Assert.Equal(code & 0x7F, exc.ErrorCode);
            Assert.Equal(0xA1, exc.CommandCode);
            Assert.Contains("Проверьте пароль ЦТО", exc.Message);
            // The hint comes from wrapping the device error, which stays reachable as the inner
            // exception.
            Assert.IsType<FSErrorException>(exc.InnerException);
        }

        /// <summary>
        /// Only results 1 and 2 get the password hint. Other codes keep the plain description and
        /// have no inner exception.
        /// </summary>
        [Fact]
        public void OpenSessionOtherErrorHasNoHint()
        {
            _serial.Reply(3);

            var exc = Assert.Throws<FSErrorException>(() => Driver().OpenSession(new EklzPassword(1)));

            Assert.Equal("Ошибка ФН", exc.Message);
            Assert.Null(exc.InnerException);
        }

        [Fact]
        public void UpdateCommandsAreSent()
        {
            _serial.Reply(0).Reply(0);
            var driver = Driver();

            driver.SendUpdateCommand();
            driver.SendUpdateEFNB1Command();

            Assert.Equal("A8", _serial.Sent(0));
            Assert.Equal("AF", _serial.Sent(1));
        }

        /// <summary>
        /// The update command swallows both an error result and a missing reply.
        /// </summary>
        [Fact]
        public void SendUpdateCommandNeverThrows()
        {
            var driver = Driver();
            _serial.Reply(3);
            driver.SendUpdateCommand();
            // No reply at all: the read times out.
            driver.SendUpdateCommand();
        }

        [Theory]
        [InlineData(3, 3, "Ошибка ФН")]
        [InlineData(0x85, 5, "Закончен срок эксплуатации ФН")]
        [InlineData(0x55, 0x55, "Неизвестная ошибка")]
        public void NonZeroResultThrowsItsDescription(byte code, int errorCode, string message)
        {
            _serial.Reply(code);

            var exc = Assert.Throws<FSErrorException>(() => Driver().WriteSettings(false, false));

            Assert.Equal(errorCode, exc.ErrorCode);
            Assert.Equal(0xA7, exc.CommandCode);
            Assert.Equal(message, exc.Message);
        }

        /// <summary>
        /// 0x80 masks to 0, which counts as success.
        /// </summary>
        [Fact]
        public void ResultWithOnlyTheTopBitIsSuccess()
        {
            _serial.Reply(0x80);

            Driver().WriteSettings(false, false);
        }

        /// <summary>
        /// FakeLine records the read timeout in force at each write, so this lists the timeout each
        /// command sets, in command order.
        /// </summary>
        [Fact]
        public void TimeoutsPerCommand()
        {
            _serial.Reply(Concat(new byte[] { 0 }, Ascii16("FS"), new byte[] { 0 }));
            for (var i = 0; i < 5; i++)
                _serial.Reply(0);
            var driver = Driver();

            driver.ReadSoftwareVersion();
            driver.ResetState();
            driver.SendUpdateEFNB1Command();
            driver.OpenSession(new EklzPassword(1));
            driver.WriteSettings(false, false);
            driver.SendUpdateCommand();

            Assert.Equal(new[] { 2000, 90000, 90000, 5000, 10000, 10000 }, _serial.Timeouts);
        }

        [Fact]
        public void Crc16CcittCheckValue()
        {
            // The result comes low byte first.
            var crc = new Crc16Ccitt(InitialCrcValue.NonZero1).ComputeChecksumBytes(Encoding.ASCII.GetBytes("123456789"));

            Assert.Equal(new byte[] { 0xB1, 0x29 }, crc);
        }

        [Fact]
        public void FSMessageFrame()
        {
            // The frame is start byte 0x04, length 1 as little-endian 01-00, the data, then two
            // checksum bytes.
            Assert.Equal(new byte[] { 0x04, 0x01, 0x00, 0x30, 0xFF, 0xCD }, new FSMessage(new byte[] { 0x30 }).ToBytes());
        }

        [Theory]
        [InlineData(0, 0x05)]
        [InlineData(4, 0x00)]
        public void DamagedReplyFrameIsAParsingError(int index, byte value)
        {
            _serial.Reply(0);
            // ToArray copies in dequeue order, so the rebuilt queue replays the frame with one
            // byte changed.
            var frame = _serial.Input.ToArray();
            frame[index] = value;
            _serial.Input.Clear();
            foreach (var b in frame)
                _serial.Input.Enqueue(b);

            var exc = Assert.ThrowsAny<Exception>(() => Driver().WriteSettings(false, false));

            // The exception is matched by name only, so the test does not depend on where that
            // type is declared.
            Assert.Equal("DataParsingException", exc.GetType().Name);
        }
    }
}
