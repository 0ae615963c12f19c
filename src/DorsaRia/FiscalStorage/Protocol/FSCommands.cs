namespace DorsaRia.FiscalStorage.Protocol
{
    public static class FSResultCodes
    {
        public const int NoError = 0;
    }

    /// <summary>
    /// Command codes. 0x16 and 0x30-0x33 are the public exchange protocol's; 0xA0-0xAF are the
    /// unit's service commands.
    /// </summary>
    public static class FSCommands
    {
        public const byte ResetState = 0x16;
        public const byte ReadStatus = 0x30;
        public const byte ReadSerialNumber = 0x31;
        public const byte ReadVersion = 0x33;
        public const byte WriteSerialNumber = 0xA0;
        public const byte OpenSession = 0xA1;
        public const byte ChangePassword = 0xA2;
        public const byte DeletePassword = 0xA3;
        public const byte WriteFirstDocumentNumber = 0xA4;
        public const byte WriteNextShiftNumber = 0xA5;
        public const byte WriteNextFp = 0xA6;
        public const byte WriteSettings = 0xA7;
        public const byte Update = 0xA8;
        /// <summary>
        /// Carries the EFN-B1 update.
        /// </summary>
        public const byte ExtendedCommand = 0xAF;
    }
}
