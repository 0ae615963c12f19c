namespace Device
{
    public class SerialPortSettings
    {
        public string PortName { get; set; }
        public short ReadTimeout { get; set; }
        public short WriteTimeout { get; set; }
        public int BaudRate2 { get; set; }

        public SerialPortSettings()
        {
            PortName = "COM1";
            // Timeouts are stored as short in milliseconds, so values above 32767 cannot be held.
            ReadTimeout = 1 * 1000;
            WriteTimeout = 2 * 1000;
            BaudRate2 = 115200;
        }

        public SerialPortSettings(string portName, int baudRate2, short readTimeout, short writeTimeout)
        {
            PortName = portName;
            BaudRate2 = baudRate2;
            ReadTimeout = readTimeout;
            WriteTimeout = writeTimeout;
        }
    }
}
