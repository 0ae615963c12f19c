using Device;
using Device.Driver;
using Xunit;

public class DriverErrorTests
{
    private readonly FakeConnection _line = new FakeConnection();
    private readonly SerialPortSettings _settings = new SerialPortSettings();
    private EklzUnitOfWork Uow() { return new EklzUnitOfWork(_line.Open(_settings), _settings); }

    [Fact]
    public void ShortVersionReplyMeansNoUnitAndUnsupportedRateIsNotSent()
    {
        Assert.Equal("ЭКЛЗ не подключена", Assert.Throws<EklzException>(() => new RawEklzManager(_line.Reply(0)).CheckConnection(_settings)).Message);
        Assert.Throws<EklzException>(() => new RawEklzManager(_line).SetBaudRate(_settings, 14400));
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
        _line.Reply(code);
        var e = Assert.Throws<EklzException>(() => Uow().InitializeEklz());
        Assert.Equal(code, e.ErrorCode);
        Assert.Equal(hint, e.Message.Contains("Проверьте пароль ЦТО в настройках программы!"));
        Assert.Single(_line.Written);
    }

    [Fact]
    public void FailedTextWriteThrowsItsMessage()
    {
        var e = Assert.Throws<EklzException>(() => Uow().WriteSaleText(3, "x"));
        Assert.StartsWith("ЭКЛЗ не отвечает", e.Message);
        _line.Reply(2);
        e = Assert.Throws<EklzException>(() => Uow().WriteSaleText(3, "x"));
        Assert.Equal(2, e.ErrorCode);
        Assert.StartsWith("Не удалось записть текст продажи для секции 3", e.Message);
    }

    [Theory]
    [InlineData(8)]
    [InlineData(0x88)]
    [InlineData(3)]
    public void ControlStripEndsOnNoDataAndThrowsOtherErrors(byte last)
    {
        _line.Reply(0).Text(0, "ПРОДАЖА").Reply(last);
        if (last == 3)
            Assert.Equal(3, Assert.Throws<EklzException>(() => Uow().ReadShiftControlStrip(1)).ErrorCode);
        else
            Assert.Equal(new[] { "ПРОДАЖА" }, Uow().ReadShiftControlStrip(1));
    }

    [Fact]
    public void BadChecksumIsAskedAgainOnlyForQueries()
    {
        _line.Frame(new byte[] { 0, 0x41, 0 }, 1).Text(0, "V\0");
        Assert.Equal("V\0", Uow().GetVersion());
        Assert.Equal(2, _line.Written.Count);
        _line.Frame(new byte[] { 0 }, 1).Reply(0);
        Assert.Equal("ЭКЛЗ не отвечает", Assert.Throws<EklzException>(() => Uow().WriteCharge(new EklzSum(1))).Message);
        Assert.Equal(3, _line.Written.Count);
    }
}
