/*
 * An application event that carries the port name and baud rate where a device was found, which
 * are set only by the constructor.
 */
using Device;
using Infrastructure.AppController;

namespace UpdateKL.Event
{
    public class DeviceFoundEvent : IApplicationEvent
    {
        public string Port { get; private set; }
        public int BaudRate { get; private set; }

        public DeviceFoundEvent(string port, int baudRate)
            : base()
        {
            Port = port;
            BaudRate = baudRate;
        }
    }
}
