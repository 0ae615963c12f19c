using System;
using Device;
using Device.Infrastructure;
using Xunit;

public class ValueRuleTests
{
    [Theory]
    [InlineData(1234L, 3, "00-12-34")]
    [InlineData(123456L, 2, "34-56")]
    public void BcdBothWays(long value, int length, string hex)
    {
        // BCD packs two decimal digits per byte, high digit first: 1234 in three bytes is
        // 00-12-34.
        var bytes = value.ToBytesAsBcd(length);
        Assert.Equal(hex, BitConverter.ToString(bytes));
        // Digits that don't fit are dropped from the top: 123456 in two bytes keeps 3456.
        Assert.Equal(value % (long) Math.Pow(100, length), bytes.FromBcd());
    }

    [Fact]
    public void BcdEdges()
    {
        // A single byte keeps only the last two digits: 123 becomes 0x23.
        Assert.Equal(0x23, ((byte) 123).ToBcd());
        // The low nibble 0xA is still taken as ten: 1 * 10 + 10 = 20.
        Assert.Equal(20, ((byte) 0x1A).FromBcd());
        // The second argument is the number of decimal places: 12.345 with 2 becomes 1234, and the
        // third place is dropped.
        Assert.Equal("00-12-34", BitConverter.ToString(12.345.ToBytesAsBcd(3, 2)));
        // 0.29 and 1.15 aren't exact in binary, yet they come out as 29 and 115, not 28 and 114.
        Assert.Equal("00-00-29", BitConverter.ToString(0.29.ToBytesAsBcd(3, 2)));
        Assert.Equal("00-01-15", BitConverter.ToString(1.15.ToBytesAsBcd(3, 2)));
        // An empty array and a nine-byte one are both refused.
        Assert.Throws<ArgumentException>(() => new byte[0].FromBcd());
        Assert.Throws<ArgumentException>(() => new byte[9].FromBcd());
        // Big-endian: { 1, 2 } is 1 * 256 + 2 = 258.
        Assert.Equal(258UL, new byte[] { 1, 2 }.AsBigEndianNumber());
    }

    [Fact]
    public void DatesAndTimes()
    {
        var value = new EklzDateTime(new DateTime(2015, 12, 31, 14, 5, 59));
        var zero = new EklzDateTime(new EklzDate(0, 0, 0), new EklzTime(0, 0));
        Assert.Equal("14:05 31.12.2015", value.ToString());
        // Seconds are dropped: 14:05:59 comes back as 14:05:00.
        Assert.Equal(new DateTime(2015, 12, 31, 14, 5, 0), value.ToDateTime());
        // The date holds a two-digit year; 15 here is 2015.
        Assert.Equal(value, new EklzDateTime(new EklzDate(15, 12, 31), new EklzTime(14, 5)));
        Assert.Equal("00:00 00.00.0000", zero.ToString());
        // An all-zero date prints as text but can't become a DateTime.
        Assert.Throws<IncorrectEklzDateTimeException>(() => zero.ToDateTime());
        // 1999 and 2256 are refused, while 2255 is accepted.
        Assert.Throws<ArgumentException>(() => new EklzDate(new DateTime(1999, 12, 31)));
        Assert.Throws<ArgumentException>(() => new EklzDate(new DateTime(2256, 1, 1)));
        Assert.Equal(2255, new EklzDate(new DateTime(2255, 1, 1)).GetFullYear());
    }

    [Fact]
    public void SumsAndQuantities()
    {
        // Five BCD bytes 00 00 00 15 00 are 1500, shown as 15.00; quantities use three decimals,
        // so their 1500 is 1.500.
        Assert.Equal("15.00", EklzSum.FromData(new byte[] { 0, 0, 0, 0x15, 0 }).ToString());
        Assert.Equal("1.500", EklzQuantity.FromData(new byte[] { 0, 0, 0x15, 0 }).ToString());
        Assert.Throws<ArgumentNullException>(() => EklzSum.FromData(null));
    }

    [Theory]
    [InlineData(0x00, "True False False False False False 0")]
    [InlineData(0x4D, "False True False False True False 1")]
    [InlineData(0xB2, "True False True True False True 2")]
    public void Flags(short status, string expected)
    {
        var f = new EklzFlags(status);
        Assert.Equal(expected, "{0} {1} {2} {3} {4} {5} {6}".F(f.IsArchiveClosed, f.IsActivated, f.IsReporting, f.IsDocumentOpened, f.IsSessionOpened, f.IsFatalError, f.OpenedDocument));
    }

    [Theory]
    [InlineData("V_29.01.14\0", true, true, true)]
    [InlineData("V_28.01.14", true, false, true)]
    [InlineData("V_16.10.11", true, false, false)]
    [InlineData("V_31.08.10", false, false, false)]
    [InlineData("V_32.01.14", false, false, false)]
    [InlineData("X_01.10.14", false, false, false)]
    public void Versions(string text, bool emulator, bool cloning, bool kpkSubstitution)
    {
        // A text that doesn't start with V_ turns all three features off.
        var version = new EklzVersion(text);
        Assert.Equal(new[] { emulator, cloning, kpkSubstitution }, new[] { version.IsEmulator(), version.IsCloningSupported(), version.IsActivizationKpkSubstitutionSupported() });
    }
}
