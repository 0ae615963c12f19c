using System;
using Device.Protocol;

namespace DorsaRia.FiscalStorage.Protocol
{
    /// <summary>
    /// Sends framed data to the fiscal storage and returns the data of its framed reply. The
    /// connection is opened from the factory on the first Send and kept until Dispose.
    /// </summary>
    public class FSConnection : IDisposable
    {
        private readonly LinqBridge.Func<ISerialConnection> _connectionFactory;
        private ISerialConnection _connection;

        public FSConnection(LinqBridge.Func<ISerialConnection> connectionFactory)
        {
            _connectionFactory = connectionFactory;
        }

        /// <summary>
        /// timeout becomes the connection's ReadTimeout, in milliseconds.
        /// </summary>
        public byte[] Send(byte[] data, int timeout)
        {
            if (_connection == null)
            {
                _connection = _connectionFactory();
            }
            _connection.ReadTimeout = timeout;
            _connection.Write(new FSMessage(data).ToBytes());

            if (_connection.ReadByte() != 4)
            {
                throw new DataParsingException("Неверный начальный байт ответа ФН");
            }
            var reply = _connection.Read(BitConverter.ToUInt16(_connection.Read(2), 0));
            var crc = _connection.Read(2);
            // The reply framed again here carries the CRC it should have come with.
            var frame = new FSMessage(reply).ToBytes();
            if (frame[frame.Length - 2] != crc[0] || frame[frame.Length - 1] != crc[1])
            {
                throw new DataParsingException("Неверная контрольная сумма ответа ФН");
            }
            if (reply.Length == 0)
            {
                throw new DataParsingException("Пустой ответ ФН");
            }
            return reply;
        }

        public void Dispose()
        {
            _connection?.Dispose();
        }
    }
}
