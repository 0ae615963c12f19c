namespace Device
{
    /// <summary>
    /// A chunk of binary report data, and whether the report has ended.
    /// </summary>
    public class BinReportDataReadResult
    {
        public bool IsEndOfData { get; private set; }
        public byte[] Data { get; private set; }

        public BinReportDataReadResult(bool isEndOfData, byte[] data)
        {
            IsEndOfData = isEndOfData;
            Data = data;
        }
    }
}
