using System;
using Device;
using Device.Driver;
using Xunit;

public class DriverTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so queued replies and recorded requests never
    /// carry over between tests.
    /// </summary>
    private readonly FakeConnection _line = new FakeConnection();
    private readonly SerialPortSettings _settings = new SerialPortSettings();
    /// <summary>
    /// Each call opens a new writer on the same line, so Requests and Written keep growing across
    /// units of work in one test.
    /// </summary>
    private EklzUnitOfWork Uow() { return new EklzUnitOfWork(_line.Open(_settings), _settings); }

    [Fact]
    public void FindsAndChecksTheUnit()
    {
        // Replies are consumed in order: version, serial, the rate change's result, then the
        // version for GetVersion.
        var raw = new RawEklzManager(_line.Text(0, "V_01.10.14\0").Text(0, "0012345678  ").Reply(0).Text(0, "V_01.10.14\0"));
        Assert.Equal("V_01.10.14", raw.CheckConnection(_settings));
        // The padded serial comes back without its trailing spaces.
        Assert.Equal("0012345678", raw.ReadEklzNumber(_settings));
        raw.SetBaudRate(_settings, 57600);
        Assert.True(new EklzVersion(Uow().GetVersion()).IsEmulator());
        // Four request bodies, one for each queued reply.
        Assert.Equal("01 94 1F-05 01", _line.Requests);
    }

    [Fact]
    public void ReadsTheState()
    {
        var status1 = new byte[] { 0, 0x6C, 0x26, 0x12, 0x13, 0x10, 0x05, 0x12, 0x34, 0x56, 0x78, 0x90, 0, 0, 0, 0x16, 0, 0, 0, 0x01, 0x05 };
        var status2 = new byte[] { 0, 0, 12, 0, 0, 0, 0, 0x15, 0, 0, 0, 0, 0, 3, 0, 0, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0x50 };
        // Replies are queued in the order the calls below read them.
        _line.Reply(status1).Reply(status2).Reply(status1).Reply(status1).Reply(status2).Reply(status1);
        var uow = Uow();
        var s1 = uow.GetStatus1();
        var s2 = uow.GetStatus2();
        // The casts and L suffixes give each expected value the property's type, since boxed
        // values of different numeric types are never equal.
        Assert.Equal(new object[] { (short) 0x6C, "10:05 13.12.2026", 1234567890L, 16.0, 105L },
                     new object[] { s1.StatusCode, s1.DateTime.ToString(), s1.EklzNumber, s1.DocumentTotal, s1.KPKNumber });
        // Sums print with two decimals, so 0.5 shows as 0.50.
        Assert.Equal("12 15.00 3.00 5.00 0.50", "{0} {1} {2} {3} {4}".F(s2.SessionNumber, s2.SaleTotal, s2.BuyTotal, s2.SaleRefundTotal, s2.BuyRefundTotal));
        Assert.True(uow.IsEklzActivated());
        Assert.True(uow.IsShiftOpened());
        Assert.Equal(12, uow.GetLastClosedShiftNumber());
    }

    [Fact]
    public void RunsTheServiceCommands()
    {
        // Ten replies, because the nine calls below write ten requests, as Requests and Timeouts
        // show.
        for (var i = 0; i < 10; i++) _line.Reply(0);
        var uow = Uow();
        uow.WriteSerialNumber(1234567890);
        uow.OpenSession(new EklzPassword(1234));
        uow.ChangePassword(new EklzPassword(5678));
        uow.InitializeEklz();
        uow.DeletePassword(new EklzPassword(5678));
        uow.WriteActivizationKpkNumber(100);
        uow.Activize(new Activiation { DateTime = new DateTime(2026, 12, 13, 10, 5, 0), Rnm = 123456789012, Inn = 7701234567, Format = 40 });
        uow.ActivizeWithKpkValue(new Activiation { DateTime = new DateTime(2026, 12, 13, 10, 5, 0), Rnm = 1, Inn = 2, Format = 16, KpkValue = 654321 });
        uow.SendUpdateCommand();
        // Fourteen zero bytes that end each of the three password requests.
        var zeros = "-00-00-00-00-00-00-00-00-00-00-00-00-00-00";
        Assert.Equal("1D-12-34-56-78-90 20{0}-12-34 21{0}-56-78 1E 1F-02 22{0}-56-78 1C-00-00-01-00 1A-26-12-13-10-05-12-34-56-78-90-12-00-77-01-23-45-67-28 ".F(zeros) +
                     "1B-26-12-13-10-05-00-00-00-00-00-01-00-00-00-00-00-02-10-65-43-21 3C", _line.Requests);
        // One timeout for each request, in the order they were written.
        Assert.Equal(new[] { 0, 5000, 5000, 100000, 0, 5000, 0, 0, 0, 0 }, _line.Timeouts);
    }

    [Fact]
    public void WritesDocuments()
    {
        // One reply for each of the seventeen calls.
        for (var i = 0; i < 17; i++) _line.Reply(0);
        var uow = Uow();
        uow.Sale(1, new EklzQuantity(1500), new EklzSum(1500));
        uow.Buy(2, new EklzQuantity(1000), new EklzSum(1));
        uow.SaleRefund(3, new EklzQuantity(1000), new EklzSum(1));
        uow.BuyRefund(12, new EklzQuantity(1000), new EklzSum(1));
        uow.WriteCharge(new EklzSum(200));
        uow.WriteDiscount(new EklzSum(100));
        uow.WriteSaleText(1, "Хлеб");
        uow.WriteBuyText(2, "");
        uow.WriteSaleRefundText(3, "");
        uow.WriteBuyRefundText(4, "");
        uow.WriteChargeText("");
        uow.WriteDiscountText("");
        uow.WriteDocumentText("");
        uow.CloseDocument(new DateTime(2026, 12, 13, 11, 0, 0), 1);
        // The extra number is appended as BCD: 654321 goes out as 65-43-21.
        uow.CloseDocument(new DateTime(2026, 12, 13, 11, 0, 0), 1, 654321);
        uow.CloseSession(new DateTime(2026, 12, 13, 23, 59, 0), 2);
        // 42 goes out as 00-00-42, padded to three bytes like 654321.
        uow.CloseSession(new DateTime(2026, 12, 13, 23, 59, 0), 2, 42);
        Assert.Equal("10-01-00-00-15-00-00-00-00-15-00 11-02-00-00-10-00-00-00-00-00-01 12-03-00-00-10-00-00-00-00-00-01 13-12-00-00-10-00-00-00-00-00-01 14-00-00-00-02-00 15-00-00-00-01-00 23-10-01-95-AB-A5-A1 23-11-02 23-12-03 23-13-04 23-14-00 23-15-00 23-16-00 16-26-12-13-11-00-01 17-26-12-13-11-00-01-65-43-21 18-26-12-13-23-59-02 19-26-12-13-23-59-02-00-00-42",
                     _line.Requests);
    }

    [Fact]
    public void ReadsReports()
    {
        // The final reply of each listing ends it without an exception.
        var uow = Uow();
        _line.Reply(0).Text(0, "АКТИВИЗАЦИЯ").Text(0, "РНМ 1").Reply(8);
        Assert.Equal(new[] { "АКТИВИЗАЦИЯ", "РНМ 1" }, uow.ReadActivizationReport());
        _line.Reply(0).Text(0, "СМЕНА 0001").Reply(8);
        Assert.Equal(new[] { "СМЕНА 0001" }, uow.GetShiftResultFullReport(1));
        // A listing with no lines gives an empty array, not an error.
        _line.Reply(0).Reply(8);
        Assert.Empty(uow.GetShiftsResultsFullReport(1, 2));
        _line.Reply(0).Text(0, "СМЕНЫ").Reply(0x88);
        Assert.Equal(new[] { "СМЕНЫ" }, uow.GetShiftsResultsConciseReport(1, 2));
        _line.Reply(0).Reply(0, 1, 2).Reply(0x88);
        Assert.Equal(new[] { new byte[] { 1, 2 } }, uow.ReadActivizationReportBin());
        // Data under a 0x80 result code is still returned; only the final 8 stops the listing.
        _line.Reply(0).Reply(0, 3).Reply(0x80, 4).Reply(8);
        // 258 is 0x0102 and goes out as 01-02.
        Assert.Equal(new[] { new byte[] { 3 }, new byte[] { 4 } }, uow.ReadShiftControlStripBin(258));
        Assert.Equal("04 08 09 09 04 05-00-01 09 04 06-01-00-01-00-02 04 06-00-00-01-00-02 09 04 0A 0C 04 0B-01-02 0C 0C", _line.Requests);
    }

    [Fact]
    public void ShortVersionReplyMeansNoUnitAndUnsupportedRateIsNotSent()
    {
        // A reply holding only the result code, with no version text, counts as no unit connected.
        Assert.Equal("ЭКЛЗ не подключена", Assert.Throws<EklzException>(() => new RawEklzManager(_line.Reply(0)).CheckConnection(_settings)).Message);
        Assert.Throws<EklzException>(() => new RawEklzManager(_line).SetBaudRate(_settings, 14400));
        // The unsupported rate is refused before anything is written, so the version check made
        // the only write.
        Assert.Single(_line.Written);
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(2, true)]
    [InlineData(0x81, true)]
    [InlineData(0x82, true)]
    [InlineData(3, false)]
    public void FailedInitializationHintsAtThePasswordAndSetsNoRate(byte code, bool hint)
    {
        // Only the failed request is written; nothing follows the error.
        _line.Reply(code);
        var e = Assert.Throws<EklzException>(() => Uow().InitializeEklz());
        Assert.Equal(code, e.ErrorCode);
        // Codes 1, 2, 0x81 and 0x82 add the password hint; 3 does not.
        Assert.Equal(hint, e.Message.Contains("Проверьте пароль ЦТО в настройках программы!"));
        Assert.Single(_line.Written);
    }

    [Fact]
    public void FailedTextWriteThrowsItsMessage()
    {
        _line.Reply(2);
        var e = Assert.Throws<EklzException>(() => Uow().WriteSaleText(3, "x"));
        Assert.Equal(2, e.ErrorCode);
        // StartsWith, because the message may carry more text after the section.
        Assert.StartsWith("Не удалось записть текст продажи для секции 3", e.Message);
    }

    [Theory]
    [InlineData(8)]
    [InlineData(0x88)]
    [InlineData(3)]
    public void ControlStripEndsOnNoDataAndThrowsOtherErrors(byte last)
    {
        _line.Reply(0).Text(0, "ПРОДАЖА").Reply(last);
        // 8 and 0x88 both end the strip normally; any other code surfaces as an exception carrying
        // that code.
        if (last == 3)
            Assert.Equal(3, Assert.Throws<EklzException>(() => Uow().ReadShiftControlStrip(1)).ErrorCode);
        else
            Assert.Equal(new[] { "ПРОДАЖА" }, Uow().ReadShiftControlStrip(1));
    }

    [Fact]
    public void BadChecksumIsAskedAgainOnlyForQueries()
    {
        // The first frame's check byte is spoiled, so the query is sent again and the second reply
        // is used, giving two writes.
        _line.Frame(new byte[] { 0, 0x41, 0 }, 1).Text(0, "V\0");
        Assert.Equal("V\0", Uow().GetVersion());
        Assert.Equal(2, _line.Written.Count);
        // A spoiled reply to a write command is not retried: one write, then the failure, with the
        // queued good reply left unread.
        _line.Frame(new byte[] { 0 }, 1).Reply(0);
        Assert.Equal("ЭКЛЗ не отвечает", Assert.Throws<EklzException>(() => Uow().WriteCharge(new EklzSum(1))).Message);
        Assert.Equal(3, _line.Written.Count);
    }
}
