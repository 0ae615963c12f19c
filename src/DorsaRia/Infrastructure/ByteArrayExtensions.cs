using System;

namespace Infrastructure
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Two hex digits per byte, joined by separator.
        /// </summary>
        public static string ToHexString(this byte[] data, string separator)
        {
            return BitConverter.ToString(data).Replace("-", separator);
        }
    }
}
