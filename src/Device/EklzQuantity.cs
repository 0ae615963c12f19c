using Device.Infrastructure;
using System;

namespace Device
{
    /// <summary>
    /// The value holds thousandths, so a raw 1500 means 1.5.
    /// </summary>
    public struct EklzQuantity
    {
        public readonly long Value;

        /// <summary>
        /// The data must be one to eight bytes, or FromBcd throws.
        /// </summary>
        public static EklzQuantity FromData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            return new EklzQuantity(data.FromBcd());
        }

        public EklzQuantity(long value)
        {
            Value = value;
        }

        public double ToDouble()
        {
            return Value/1000.0;
        }

        public override string ToString()
        {
            return ToDouble().ToPrintable(3);
        }
    }
}
