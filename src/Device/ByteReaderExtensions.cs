using Device.Infrastructure;

namespace Device
{
    public static class ByteReaderExtensions
    {
        public static byte ReadBcdByte(this ByteReader reader)
        {
            return EklzCommandHelper.FromBcd(reader.ReadByte());
        }

        public static long ReadEklzNumber(this ByteReader reader)
        {
            return reader.ReadBcd(EklzProtocolConstants.EklzNumberLenghtInBytes);
        }

        public static EklzDate ReadDate(this ByteReader reader)
        {
            // Fields are read in year, month, day order, which matches the constructor's parameter
            // order (year, month, day), not the Day/Month/Year property order.
            return new EklzDate(reader.ReadBcdByte(), reader.ReadBcdByte(), reader.ReadBcdByte());
        }

        public static EklzTime ReadTime(this ByteReader reader)
        {
            return new EklzTime(reader.ReadBcdByte(), reader.ReadBcdByte());
        }

        public static EklzDateTime ReadDateTime(this ByteReader reader)
        {
            return new EklzDateTime(reader.ReadDate(), reader.ReadTime());
        }

        public static EklzSum ReadSum(this ByteReader reader)
        {
            // A regular sum is five packed-decimal bytes; ReadBigSum takes six bytes for the
            // larger totals.
            return EklzSum.FromData(reader.ReadBytes(EklzProtocolConstants.EklzSumLength));
        }

        public static EklzSum ReadBigSum(this ByteReader reader)
        {
            return EklzSum.FromData(reader.ReadBytes(EklzProtocolConstants.EklzBigSumLength));
        }

        public static EklzQuantity ReadQuantity(this ByteReader reader)
        {
            return EklzQuantity.FromData(reader.ReadBytes(EklzProtocolConstants.EklzQuantityLength));
        }

        public static ushort ReadShiftNumber(this ByteReader reader)
        {
            // The shift number is two bytes decoded by AsBigEndianNumber, which reads them as
            // hexadecimal nibbles, not as packed decimal.
            return (ushort) (reader.ReadBytes(EklzProtocolConstants.ShiftNumberLength).AsBigEndianNumber());
        }

        public static long ReadKpkNumber(this ByteReader reader)
        {
            // The number and value of a KPK are both packed decimal but of different widths: four
            // bytes and three bytes.
            return reader.ReadBytes(EklzProtocolConstants.KPKNumberLenghtInBytes).FromBcd();
        }

        public static long ReadKpkValue(this ByteReader reader)
        {
            return reader.ReadBytes(EklzProtocolConstants.KPKValueLenghtInBytes).FromBcd();
        }

        public static long ReadInn(this ByteReader reader)
        {
            return reader.ReadBcd(EklzProtocolConstants.InnLengthInBytes);
        }

        public static string ReadKkmNumber(this ByteReader reader)
        {
            // The machine number is twelve raw bytes decoded with code page 866, so any padding
            // bytes stay in the string.
            return reader.ReadString(EklzProtocolConstants.KkmNumberLength);
        }

        private static string ReadString(this ByteReader reader, int length)
        {
            return EklzProtocolConstants.Encoding.GetString(reader.ReadBytes(length));
        }

        public static string ReadStringToEnd(this ByteReader reader)
        {
            return EklzProtocolConstants.Encoding.GetString(reader.ReadToEnd());
        }

        private static long ReadBcd(this ByteReader reader, int length)
        {
            return reader.ReadBytes(length).FromBcd();
        }
    }
}
