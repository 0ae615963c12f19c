namespace Device
{
    /// <summary>
    /// Groups the first status response. Flags are decoded from the same status code that is stored
    /// here.
    /// </summary>
    public class EklzStatus1
    {
        public short StatusCode { get; private set; }
        public EklzDateTime DateTime { get; private set; }
        public long EklzNumber { get; private set; }
        public double DocumentTotal { get; private set; }
        public long KPKNumber { get; private set; }
        public EklzFlags Flags { get; private set; }

        public EklzStatus1(short statusCode, EklzDateTime dateTime, long eklzNumber,
                           double documentTotal, long kpkNumber)
        {
            StatusCode = statusCode;
            DateTime = dateTime;
            EklzNumber = eklzNumber;
            DocumentTotal = documentTotal;
            KPKNumber = kpkNumber;
            Flags = new EklzFlags(statusCode);
        }
    }
}
