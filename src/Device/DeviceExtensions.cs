namespace Device
{
    /// <summary>
    /// In namespace Device, so the value types and the driver in Device.Driver both reach them.
    /// </summary>
    public static class DeviceExtensions
    {
        public static string F(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// A timeout in milliseconds, like PasswordOperationTimeout.
        /// </summary>
        public static int Seconds(this int seconds)
        {
            return seconds * 1000;
        }
    }
}
