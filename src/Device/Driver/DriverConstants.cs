namespace Device.Driver
{
    /// <summary>
    /// A query may be asked again; a modification is sent once, so it is never applied twice.
    /// </summary>
    public static class DriverConstants
    {
        public static readonly int QueryCommandAttempts = 3;
        public static readonly int ModificationCommandAttempts = 1;
    }
}
