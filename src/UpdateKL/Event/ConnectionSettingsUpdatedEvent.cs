/*
 * An application event that carries the port name and baud rate of updated connection settings,
 * which are set only by the constructor.
 */
using Infrastructure.AppController;

namespace UpdateKL.Event
{
    public class ConnectionSettingsUpdatedEvent : IApplicationEvent
    {
        public string Port { get; private set; }
        public int BaudRate { get; private set; }

        public ConnectionSettingsUpdatedEvent(string port, int baudRate) : base()
        {
            Port = port;
            BaudRate = baudRate;
        }
    }
}
