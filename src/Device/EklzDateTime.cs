using System;
using Device.Infrastructure;

namespace Device
{
    /// <summary>
    /// Pairs a date with a time to minute precision. Seconds are never stored.
    /// </summary>
    public class EklzDateTime
    {
        public EklzDate Date { get; private set; }
        public EklzTime Time { get; private set; }

        public EklzDateTime(DateTime dateTime)
        {
            Date = new EklzDate(dateTime);
            Time = new EklzTime(dateTime);
        }

        public EklzDateTime(EklzDate date, EklzTime time)
        {
            Date = date;
            Time = time;
        }

        public override string ToString()
        {
            // The time comes before the date in the output, for example "14:05 31.12.2015".
            return string.Format("{0} {1}", Time, Date);
        }

        public DateTime ToDateTime()
        {
            // Only the all-zero value is rejected. Any other out-of-range field will throw from
            // DateTime instead.
            if (IsZero())
            {
                throw new IncorrectEklzDateTimeException(ToString());
            }
            // Seconds are always set to zero.
            return new DateTime(Date.GetFullYear(), Date.Month, Date.Day, Time.Hours, Time.Minutes, 0);
        }

        public bool IsZero()
        {
            return Date.IsZero() && Time.IsZero();
        }

        public static EklzDateTime Now()
        {
            // Reads the clock through SystemTime, so tests can substitute the current time.
            return new EklzDateTime(SystemTime.Now());
        }

        protected bool Equals(EklzDateTime other)
        {
            return Equals(Date, other.Date) && Equals(Time, other.Time);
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
            return Equals((EklzDateTime) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Date != null ? Date.GetHashCode() : 0)*397) ^ (Time != null ? Time.GetHashCode() : 0);
            }
        }
    }
}
