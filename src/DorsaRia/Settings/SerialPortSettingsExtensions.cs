using Device;
using Device.Protocol;
using LinqBridge;
using DorsaRia.FiscalStorage;
using DorsaRia.FiscalStorage.Protocol;

namespace DorsaRia.Settings
{
    public static class SerialPortSettingsExtensions
    {
        public static IFiscalStorageDriver CreateDriver(this SerialPortSettings settings)
        {
            // The factory builds a new connection on each call, with the configured read and write
            // timeouts.
            return new FiscalStorageDriver(() => new SerialConnection(settings.PortName, settings.BaudRate2, settings.ReadTimeout, settings.WriteTimeout), settings);
        }
    }
}
