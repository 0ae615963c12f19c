using System;
using Device.Infrastructure;

namespace Device
{
    public static class EklzCommandHelper
    {
        /// <summary>
        /// A negative value is cast to ulong and becomes a huge number; only its lowest 2*len
        /// digits end up in the output.
        /// </summary>
        public static byte[] ToBytesAsBcd(this long numb, int len)
        {
            return ((ulong) numb).ToBytesAsBcd(len);
        }

        /// <summary>
        /// Fills the buffer from the last byte backwards, two decimal digits per byte, high digit
        /// in the high nibble. Example: 1234 with len 3 gives 00 12 34. Digits beyond 2*len are
        /// dropped without an error.
        /// </summary>
        public static byte[] ToBytesAsBcd(this ulong value, int len)
        {
            var result = new byte[len];
            for (var i = len; i > 0; i--)
            {
                result[i - 1] = (byte) (value % 10);
                value /= 10;
                result[i - 1] |= (byte) ((value % 10) << 4);
                value /= 10;
            }

            return result;
        }

        public static byte ToBcd(this byte value)
        {
            // Only the two lowest decimal digits are kept, so 123 becomes 0x23.
            var res = (byte) (value % 10);
            value /= 10;
            res |= (byte) ((value % 10) << 4);
            return res;
        }

        public static byte[] ToBytesAsBcd(this double numb, int len, int decimalPlaces)
        {
            // Scales to an integer before encoding, in decimal so that 0.29 becomes 29 and not 28.
            // Example: 12.345 with 2 decimal places becomes 1234.
            return ((ulong) decimal.Truncate((decimal) numb * (ulong) Math.Pow(10, decimalPlaces))).ToBytesAsBcd(len);
        }

        public static byte FromBcd(this byte bcd)
        {
            // The nibbles are not checked: 0x1A decodes as 20.
            return (byte) (10*(bcd >> 4) + (bcd & 0xF));
        }

        public static long FromBcd(this byte[] bcds)
        {
            if (bcds == null)
            {
                throw new ArgumentNullException("bcds");
            }
            if (bcds.Length > sizeof(long))
            {
                throw new ArgumentException("Input data is too long for long. Expected max {0}, but was {1}".F(sizeof(long), bcds.Length), "bcds");
            }
            if (bcds.IsEmpty())
            {
                throw new ArgumentException("Input data is empty", "bcds");
            }

            // Most significant byte first. Example: 12 34 gives 1234. At most eight bytes, which
            // is sixteen digits and fits in a long.
            long result = 0;
            for (var i = 0; i < bcds.Length; i++)
            {
                result *= 100;
                result += bcds[i].FromBcd();
            }
            return result;
        }

        public static ulong AsBigEndianNumber(this byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data.Length > sizeof(long))
            {
                throw new ArgumentException("Input data is too long for long. Expected max {0}, but was {1}".F(sizeof(long), data.Length), "data");
            }
            if (data.IsEmpty())
            {
                throw new ArgumentException("Input data is empty", "data");
            }

            // The last byte is the least significant. Each nibble is weighted by a power of 16, so
            // 01 02 gives 258.
            ulong result = 0;
            for (var i = 0; i < data.Length; i++)
            {
                var current = data[data.Length - i - 1];
                result += (ulong) (current >> 4)*(ulong) Math.Pow(0x10, i*2 + 1);
                result += (ulong) (current&0xF)*(ulong) Math.Pow(0x10, i*2);
            }
            return result;
        }

        public static byte[] ToBigEndianBytes(this ushort value)
        {
            return new byte[] {(byte)(value >> 8), (byte) value};
        }
    }
}
