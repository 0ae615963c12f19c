using System;
using System.Text.RegularExpressions;

namespace Device
{
    /// <summary>
    /// Treats the version string as emulator firmware only if it matches V_dd.mm.yy and its date is
    /// on or after the minimum emulator date.
    /// </summary>
    public class EklzVersion
    {
        public static readonly DateTime MinimumEmulatorVersionDate = new DateTime(2010, 9, 1);
        public static readonly DateTime MinimumCloningSupportingVersionDate = new DateTime(2014, 1, 29);
        public static readonly DateTime MinimumActivizationKpkSubstitutionSupportingDate = new DateTime(2011, 10, 17);

        private readonly string _version;
        /// <summary>
        /// The dots are not escaped, so any character is accepted in those positions.
        /// </summary>
        private readonly Regex _pattern = new Regex("^V_[0-9][0-9].[0-9][0-9].[0-9][0-9]$");

        public EklzVersion(string version)
        {
            // Zero bytes used as padding are removed before matching. A null version throws here.
            _version = version.Replace("\0", String.Empty);
        }

        public bool IsActivizationKpkSubstitutionSupported()
        {
            // IsEmulator is checked first so that ParseDate only runs on a string that has already
            // parsed.
            return IsEmulator() && ParseDate() >= MinimumActivizationKpkSubstitutionSupportingDate;
        }

        public bool IsCloningSupported()
        {
            return IsEmulator() && ParseDate() >= MinimumCloningSupportingVersionDate;
        }

        public bool IsEmulator()
        {
            return _pattern.IsMatch(_version) && IsDateValid();
        }

        private bool IsDateValid()
        {
            try
            {
                // Digits that form an impossible date, such as month 13, throw from DateTime and
                // are treated as "not an emulator".
                return (ParseDate() >= MinimumEmulatorVersionDate);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private DateTime ParseDate()
        {
            var day = Int32.Parse(_version.Substring(2, 2));
            var month = Int32.Parse(_version.Substring(5, 2));
            // A two-digit year is read as 2000 to 2099.
            var year = 2000 + Int32.Parse(_version.Substring(8, 2));

            return new DateTime(year, month, day);
        }

        public override string ToString()
        {
            return _version;
        }
    }
}
