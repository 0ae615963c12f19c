using System.Collections.Generic;
using System.Text;

namespace Device
{
    public static class EklzProtocolConstants
    {
        public static readonly int ErrorCodePosition = 0;
        public static readonly int PasswordLengthInBytes = 16;
        /// <summary>
        /// Code page 866 is used for every string read from or written to the device.
        /// </summary>
        public static readonly Encoding Encoding = Encoding.GetEncoding(866);
        public static readonly byte NarrowEklzSymbolLength = 16;
        public static readonly byte WideEklzSymbolLength = 40;
        public static readonly int MaxBaudRate = 115200;

        public static readonly long MaxKPKNumber = 1600053503;
        public static readonly int KPKNumberLenghtInBytes = 4;
        public static readonly int KPKValueLenghtInBytes = 3;

        public static readonly int EklzSumLength = 5;
        public static readonly int EklzBigSumLength = 6;
        public static readonly int EklzQuantityLength = 4;
        public static readonly int DateTimeLength = 5;
        public static readonly int ShiftNumberLength = 2;
        public static readonly int RnmLengthInBytes = 6;
        public static readonly int InnLengthInBytes = 6;

        public static readonly long MinEklzSerialNumber = 1;
        public static readonly long MaxEklzSerialNumber = 9999999998;
        /// <summary>
        /// This is one above MaxEklzSerialNumber, so the limit used for generating numbers differs
        /// from the limit used for validating them.
        /// </summary>
        public static readonly long MaxEklzSerialNumberForGeneration = 9999999999;
        public static readonly int EklzNumberLenghtInBytes = 5;
        public static readonly long MinPassword = 1;
        public static readonly long MaxPassword = 9999999999999999;

        /// <summary>
        /// The device expects a speed index from 0 to 6, not the baud rate itself. This table and
        /// GetBaudRates must list the same rates.
        /// </summary>
        private static readonly IDictionary<int, byte> BaudRatesMapping = new Dictionary<int, byte>
        {
            { 2400,   0b00000000 },
            { 4800,   0b00000001 },
            { 9600,   0b00000010 },
            { 19200,  0b00000011 },
            { 38400,  0b00000100 },
            { 57600,  0b00000101 },
            { 115200, 0b00000110 }
        };

        public static int[] GetBaudRates()
        {
            return new[] {2400, 4800, 9600, 19200, 38400, 57600, 115200};
        }

        public static IDictionary<int, byte> GetBaudRatesMapping()
        {
            return BaudRatesMapping;
        }

        public static byte[] GetFormats()
        {
            return new[] {NarrowEklzSymbolLength, WideEklzSymbolLength};
        }

        /// <summary>
        /// Rates not in the table throw, for example 14400.
        /// </summary>
        public static byte GetBaudRateIdFor(int newBaudRate)
        {
            byte result;
            if (BaudRatesMapping.TryGetValue(newBaudRate, out result))
            {
                return result;
            }
            throw new EklzException("Скорсть [" + newBaudRate + "] не поддерживается");
        }

        public static readonly int KkmNumberLength = 12;
    }
}
