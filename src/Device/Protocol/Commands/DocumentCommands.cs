using System;

namespace Device.Protocol.Commands
{
    /// <summary>
    /// An operation of the open document: section, quantity and sum.
    /// </summary>
    public abstract class OperationCommand : EklzCommand
    {
        /// <summary>
        /// Layout: code, then the section as one packed-decimal byte, then quantity and sum at
        /// their fixed protocol lengths. Not a query, so it is sent once.
        /// </summary>
        protected OperationCommand(byte code, string errorMessage, byte section, EklzQuantity quantity, EklzSum sum)
            : base(code, errorMessage, false, new[] { section.ToBcd() },
                   quantity.Value.ToBytesAsBcd(EklzProtocolConstants.EklzQuantityLength),
                   sum.Value.ToBytesAsBcd(EklzProtocolConstants.EklzSumLength))
        {
        }
    }

    /// <summary>
    /// The four operation commands differ only in code and error message.
    /// </summary>
    public class SaleCommand : OperationCommand
    {
        public static readonly byte CommandCode = 0x10;

        public SaleCommand(byte section, EklzQuantity quantity, EklzSum sum)
            : base(CommandCode, "Ошибка регистрации продажи", section, quantity, sum)
        {
        }
    }

    public class BuyCommand : OperationCommand
    {
        public static readonly byte CommandCode = 0x11;

        public BuyCommand(byte section, EklzQuantity quantity, EklzSum sum)
            : base(CommandCode, "Ошибка регистрации покупки", section, quantity, sum)
        {
        }
    }

    public class SaleRefundCommand : OperationCommand
    {
        public static readonly byte CommandCode = 0x12;

        public SaleRefundCommand(byte section, EklzQuantity quantity, EklzSum sum)
            : base(CommandCode, "Ошибка регистрации возврата продажи", section, quantity, sum)
        {
        }
    }

    public class BuyRefundCommand : OperationCommand
    {
        public static readonly byte CommandCode = 0x13;

        public BuyRefundCommand(byte section, EklzQuantity quantity, EklzSum sum)
            : base(CommandCode, "Ошибка регистрации возврата покупки", section, quantity, sum)
        {
        }
    }

    public class ChargeCommand : EklzCommand
    {
        public static readonly byte CommandCode = 0x14;

        /// <summary>
        /// Only the sum follows the code; no section or quantity is sent.
        /// </summary>
        public ChargeCommand(EklzSum charge)
            : base(CommandCode, "Ошибка регистрации надбавки", false, charge.Value.ToBytesAsBcd(EklzProtocolConstants.EklzSumLength))
        {
        }
    }

    public class DiscoundCommand : EklzCommand
    {
        public static readonly byte CommandCode = 0x15;

        public DiscoundCommand(EklzSum discount)
            : base(CommandCode, "Ошибка регистрации скидки", false, discount.Value.ToBytesAsBcd(EklzProtocolConstants.EklzSumLength))
        {
        }
    }

    public class CloseDocumentCommand : EklzCommand
    {
        public static readonly byte CommandCode = 0x16;

        /// <summary>
        /// The KPK part is empty and adds no bytes, so the request ends with the operator code.
        /// </summary>
        public CloseDocumentCommand(DateTime date, byte operCode)
            : this(CommandCode, date, operCode, new byte[0])
        {
        }

        /// <summary>
        /// Protected so the KPK variant can reuse the layout with its own code and append its value
        /// after the operator code.
        /// </summary>
        protected CloseDocumentCommand(byte code, DateTime date, byte operCode, byte[] kpkValue)
            : base(code, "Ошибка закрытия документа", false, ToBytes(date), new[] { operCode.ToBcd() }, kpkValue)
        {
        }
    }

    public class CloseShiftCommand : EklzCommand
    {
        /// <summary>
        /// Code 0x18 with nothing after the operator code; 0x19 is the KPK form.
        /// </summary>
        public CloseShiftCommand(DateTime date, byte operCode)
            : this(0x18, date, operCode, new byte[0])
        {
        }

        protected CloseShiftCommand(byte code, DateTime date, byte operCode, byte[] kpkValue)
            : base(code, "Ошибка закрытия смены", false, ToBytes(date), new[] { operCode.ToBcd() }, kpkValue)
        {
        }
    }

    /// <summary>
    /// Free text for an operation: the operation's command code, its section, the text in code page 866.
    /// </summary>
    public class WriteArbitraryTextCommand : EklzRequest, IEklzRequestSlim
    {
        /// <summary>
        /// The first byte is always 0x23. The operation's code travels as data, not as the request
        /// code. The text has no length field, so it runs to the end of the body. The frame length
        /// is one byte, so the text can take at most 252 bytes.
        /// </summary>
        public WriteArbitraryTextCommand(byte commandCode, byte section, string text)
            : base(0x23, new[] { commandCode, section.ToBcd() }, EklzProtocolConstants.Encoding.GetBytes(text))
        {
        }
    }
}
