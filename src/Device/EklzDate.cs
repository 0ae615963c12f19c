using System;
using Device.Infrastructure;

namespace Device
{
    /// <summary>
    /// The year is stored as an offset from 2000 in one byte, so full years run from 2000 to 2255.
    /// </summary>
    public class EklzDate
    {
        public static readonly int EklzYearOffset = 2000;
        public static readonly int EklzMaxYear = EklzYearOffset + byte.MaxValue;

        public byte Day { get; private set; }
        public byte Month { get; private set; }
        public byte Year { get; private set; }

        public EklzDate(byte year, byte month, byte day)
        {
            Year = year;
            Month = month;
            Day = day;
        }

        public EklzDate(DateTime date)
        {
            if (date.Year.IsNotBetween(EklzYearOffset, EklzMaxYear))
            {
                throw new ArgumentException("Incorrect year in passed date. Expected between {0} and {1}, but was {2}".F(EklzYearOffset, EklzMaxYear, date.Year), "date");
            }

            // The range check above keeps this subtraction between 0 and 255.
            Year = (byte) (date.Year - EklzYearOffset);
            Month = (byte) date.Month;
            Day = (byte) date.Day;
        }

        public int GetFullYear()
        {
            return Year + EklzYearOffset;
        }

        public override string ToString()
        {
            var year = GetFullYear();
            // An all-zero date is printed with year 0000 instead of 2000.
            if (IsZero())
            {
                year = 0;
            }
            return string.Format("{0:00}.{1:00}.{2:0000}", Day, Month, year);
        }

        public bool IsZero()
        {
            return Year == 0 && Month == 0 && Day == 0;
        }

        protected bool Equals(EklzDate other)
        {
            return Day == other.Day && Month == other.Month && Year == other.Year;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((EklzDate) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Day.GetHashCode();
                hashCode = (hashCode*397) ^ Month.GetHashCode();
                hashCode = (hashCode*397) ^ Year.GetHashCode();
                return hashCode;
            }
        }
    }
}
