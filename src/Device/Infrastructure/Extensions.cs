using System;
using System.Globalization;

namespace Device.Infrastructure
{
    public static class Extensions
    {
        public static bool IsIn<T>(this T value, params T[] values)
        {
            // Uses default equality. An empty list always gives false.
            return Array.IndexOf(values, value) >= 0;
        }

        public static bool IsNotBetween(this int value, int min, int max)
        {
            // Both bounds are inclusive: 5.IsNotBetween(1, 5) is false.
            return value < min || value > max;
        }

        public static bool IsEmpty(this byte[] data)
        {
            // Null data throws rather than counting as empty.
            return data.Length == 0;
        }

        public static string ToPrintable(this double value, int decimals)
        {
            // Invariant culture, so the separator is always a point: 2.5 with 2 decimals gives
            // "2.50".
            return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The clock that EklzDateTime.Now reads; tests may replace it.
    /// </summary>
    public static class SystemTime
    {
        /// <summary>
        /// A static field, so replacing it changes the clock for every caller until it is set back.
        /// </summary>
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
