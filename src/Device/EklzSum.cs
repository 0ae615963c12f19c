using Device.Infrastructure;
using System;

namespace Device
{
    /// <summary>
    /// The value holds kopecks, so a raw 1500 means 15.00.
    /// </summary>
    public struct EklzSum
    {
        public readonly long Value;

        public static EklzSum FromData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // The bytes are read as packed decimal and hold kopecks.
            return new EklzSum(data.FromBcd());
        }

        public EklzSum(long value)
        {
            Value = value;
        }

        public double ToDouble()
        {
            // 1500 kopecks give 15.0.
            return Value/100.0;
        }

        public override string ToString()
        {
            // Always two decimals with a point, in any culture: 1500 prints as "15.00".
            return ToDouble().ToPrintable(2);
        }
    }
}
