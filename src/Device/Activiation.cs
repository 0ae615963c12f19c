using System;

namespace Device
{
    /// <summary>
    /// What activation sends: date and time, RNM, INN and the line format (one of
    /// EklzProtocolConstants.GetFormats()); the KPK variant also sends KpkValue.
    /// </summary>
    public class Activiation
    {
        public DateTime DateTime { get; set; }
        public long Rnm { get; set; }
        public long Inn { get; set; }
        public byte Format { get; set; }
        public long KpkValue { get; set; }
    }
}
