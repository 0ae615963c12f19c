using System;

namespace Device.Protocol
{
    /// <summary>
    /// Link framing, both ways: 0x02, body length (1 byte), body, XOR of the length and body bytes.
    /// A reply body starts with the result code.
    /// </summary>
    public class EklzCommandWriter : IEklzCommandWriter
    {
        public static readonly byte Stx = 0x02;

        private readonly ISerialConnection _connection;

        public EklzCommandWriter(ISerialConnection connection)
        {
            _connection = connection;
        }

        public int ReadTimeout
        {
            get { return _connection.ReadTimeout; }
            set { _connection.ReadTimeout = value; }
        }

        public int BaudRate
        {
            get { return _connection.BaudRate; }
        }

        /// <summary>
        /// A reply that times out or fails its check is asked for again, up to attemptsCount times.
        /// </summary>
        public byte[] WriteCommand(byte[] body, int attemptsCount)
        {
            // The frame is the body plus three bytes: start, length and check. The length fits in
            // one byte, so a body over 255 bytes does not fit.
            var frame = new byte[body.Length + 3];
            frame[0] = Stx;
            frame[1] = (byte) body.Length;
            Array.Copy(body, 0, frame, 2, body.Length);
            // The check covers the length byte and the body, not the start byte. For body {0x01},
            // the length is 1 and the check is 1 XOR 1 = 0.
            frame[frame.Length - 1] = Checksum(frame, 1, body.Length + 1);

            for (var attempt = 0; attempt < attemptsCount; attempt++)
            {
                // The whole request is written again on every attempt, which is why modifications
                // get a single attempt.
                _connection.Write(frame);
                // Only timeouts are caught. Any other exception ends all attempts at once.
                try
                {
                    // A wrong first byte ends this attempt without reading the rest.
                    if (_connection.ReadByte() != Stx)
                        continue;
                    var length = _connection.ReadByte();
                    var reply = _connection.Read(length);
                    // Checked by the same rule as outgoing frames: the length XOR the body bytes.
                    if (_connection.ReadByte() == (byte) (length ^ Checksum(reply, 0, reply.Length)))
                        return reply;
                }
                catch (TimeoutException)
                {
                }
            }
            // Reached only after every attempt has timed out or failed a check.
            throw new EklzException("ЭКЛЗ не отвечает");
        }

        private static byte Checksum(byte[] data, int offset, int count)
        {
            byte result = 0;
            for (var i = offset; i < offset + count; i++)
                result ^= data[i];
            return result;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }

    public class EklzCommandWriterFactory : IEklzCommandWriterFactory
    {
        public IEklzCommandWriter Open(SerialPortSettings settings)
        {
            return new EklzCommandWriter(new SerialConnection(settings.PortName, settings.BaudRate2, settings.ReadTimeout, settings.WriteTimeout));
        }
    }
}
