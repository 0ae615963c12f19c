using Device.Infrastructure;

namespace Device.Protocol.Commands
{
    /// <summary>
    /// The reply is the version text followed by a zero byte.
    /// </summary>
    public class GetVersionCommand : EklzCommand
    {
        public GetVersionCommand()
            : base(0x01, "Ошибка чтения версии ЭКЛЗ", true)
        {
        }

        public string Version { get; private set; }

        protected override void Read(ByteReader reader)
        {
            Version = reader.ReadStringToEnd();
        }
    }

    /// <summary>
    /// Reply: status byte, date and time of the last document, unit number, document total, KPK number.
    /// </summary>
    public class GetStatus1Command : EklzCommand
    {
        public GetStatus1Command()
            : base(0x02, "Ошибка чтения состояния ЭКЛЗ", true)
        {
        }

        public short StatusCode { get; private set; }
        public EklzDateTime DateTime { get; private set; }
        public long EklzNumber { get; private set; }
        public double DocumentTotal { get; private set; }
        public long KpkNumber { get; private set; }

        protected override void Read(ByteReader reader)
        {
            StatusCode = reader.ReadByte();
            DateTime = reader.ReadDateTime();
            EklzNumber = reader.ReadEklzNumber();
            DocumentTotal = reader.ReadSum().ToDouble();
            KpkNumber = reader.ReadKpkNumber();
        }
    }

    /// <summary>
    /// Reply: shift number, then the sale, buy, sale refund and buy refund totals of the shift.
    /// </summary>
    public class GetStatus2Command : EklzCommand
    {
        public GetStatus2Command()
            : base(0x03, "Ошибка чтения итогов смены ЭКЛЗ", true)
        {
        }

        public int SessionNumber { get; private set; }
        public EklzSum SaleTotal { get; private set; }
        public EklzSum BuyTotal { get; private set; }
        public EklzSum SaleRefundTotal { get; private set; }
        public EklzSum BuyRefundTotal { get; private set; }

        protected override void Read(ByteReader reader)
        {
            SessionNumber = reader.ReadShiftNumber();
            SaleTotal = reader.ReadBigSum();
            BuyTotal = reader.ReadBigSum();
            SaleRefundTotal = reader.ReadBigSum();
            BuyRefundTotal = reader.ReadBigSum();
        }
    }
}
