using System;
using System.Globalization;

namespace Device.Infrastructure
{
    public static class Extensions
    {
        public static bool IsIn<T>(this T value, params T[] values)
        {
            return Array.IndexOf(values, value) >= 0;
        }

        public static bool IsNotBetween(this int value, int min, int max)
        {
            return value < min || value > max;
        }

        public static bool IsEmpty(this byte[] data)
        {
            return data.Length == 0;
        }

        /// <summary>
        /// Drops the digits after the given number of decimal places without rounding.
        /// </summary>
        public static double Truncate(this double value, int digits)
        {
            var scale = Math.Pow(10, digits);
            return Math.Truncate(value * scale) / scale;
        }

        public static string ToPrintable(this double value, int decimals)
        {
            return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The clock that EklzDateTime.Now reads; tests may replace it.
    /// </summary>
    public static class SystemTime
    {
        public static Func<DateTime> Now = () => DateTime.Now;
    }

    public class IncorrectEklzDateTimeException : Exception
    {
        public IncorrectEklzDateTimeException(string value)
            : base("Некорректные дата и время ЭКЛЗ: " + value)
        {
        }
    }
}
