using System;

namespace Device
{
    /// <summary>
    /// Holds hours and minutes only. Seconds are neither stored nor compared.
    /// </summary>
    public class EklzTime
    {
        public byte Hours { get; private set; }
        public byte Minutes { get; private set; }

        public EklzTime(byte hours, byte minutes)
        {
            Hours = hours;
            Minutes = minutes;
        }

        public EklzTime(DateTime date)
        {
            Hours = (byte) date.Hour;
            Minutes = (byte) date.Minute;
        }

        public override string ToString()
        {
            return string.Format("{0:00}:{1:00}", Hours, Minutes);
        }

        /// <summary>
        /// Midnight counts as zero, so it cannot be told apart from an unset time.
        /// </summary>
        public bool IsZero()
        {
            return Hours == 0 && Minutes == 0;
        }

        protected bool Equals(EklzTime other)
        {
            return Minutes == other.Minutes && Hours == other.Hours;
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
            return Equals((EklzTime) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Minutes.GetHashCode()*397) ^ Hours.GetHashCode();
            }
        }
    }
}
