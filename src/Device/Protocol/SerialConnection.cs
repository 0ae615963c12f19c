using System.IO.Ports;

namespace Device.Protocol
{
    /// <summary>
    /// A serial port, opened on creation and closed on Dispose.
    /// </summary>
    public class SerialConnection : ISerialConnection
    {
        private readonly SerialPort _port;

        public SerialConnection(string portName, int baudRate, short readTimeout, short writeTimeout)
        {
            _port = new SerialPort(portName, baudRate) { ReadTimeout = readTimeout, WriteTimeout = writeTimeout };
            // Opened in the constructor, so a busy or missing port throws before the object
            // exists.
            _port.Open();
        }

        public int BaudRate
        {
            get { return _port.BaudRate; }
        }

        public int ReadTimeout
        {
            get { return _port.ReadTimeout; }
            // Changed for single commands through EklzCommandController.WriteCommand(command,
            // timeout).
            set { _port.ReadTimeout = value; }
        }

        public void Write(byte[] bytes)
        {
            _port.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Waits until all count bytes have come, or throws TimeoutException.
        /// </summary>
        public byte[] Read(int count)
        {
            var result = new byte[count];
            for (var read = 0; read < count;)
            {
                // SerialPort.Read may return fewer bytes than asked for, so the loop continues
                // until count. Each call waits up to ReadTimeout.
                read += _port.Read(result, read, count - read);
            }
            return result;
        }

        public byte ReadByte()
        {
            // SerialPort.ReadByte returns an int; a timeout arrives as TimeoutException.
            return (byte) _port.ReadByte();
        }

        public void Dispose()
        {
            _port.Dispose();
        }
    }
}
