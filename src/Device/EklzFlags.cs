namespace Device
{
    /// <summary>
    /// Decodes the status byte. Bits 0–1 give the open document kind, and bits 2–7 are the
    /// single-bit flags below.
    /// </summary>
    public class EklzFlags
    {
        private static class EklzState
        {
            public static readonly short Archive = 4;
            public static readonly short Activization = 8;
            public static readonly short Report = 16;
            public static readonly short OpenedDocument = 32;
            public static readonly short SessionOpened = 64;
            public static readonly short FatalError = 128;
        }

        public bool IsActivated { get; set; }
        public bool IsArchiveClosed { get; private set; }
        public bool IsFatalError { get; private set; }
        public bool IsReporting { get; private set; }
        public bool IsDocumentOpened { get; private set; }
        public bool IsSessionOpened { get; private set; }
        public int OpenedDocument { get; private set; }

        public EklzFlags(short statusCode)
        {
            // This bit is inverted: when the archive bit is clear, the archive counts as closed.
            IsArchiveClosed = (statusCode & EklzState.Archive) == 0;
            IsActivated = (statusCode & EklzState.Activization) != 0;
            IsFatalError = (statusCode & EklzState.FatalError) != 0;
            IsReporting = (statusCode & EklzState.Report) != 0;
            IsDocumentOpened = (statusCode & EklzState.OpenedDocument) != 0;
            IsSessionOpened = (statusCode & EklzState.SessionOpened) != 0;
            OpenedDocument = statusCode & 0x3;
        }
    }
}
