using System;

namespace Device.Protocol.Commands.WithKpk
{
    /// <summary>
    /// As CloseDocumentCommand, with the KPK value the caller gives.
    /// </summary>
    public class CloseDocumentWithKpkCommand : CloseDocumentCommand
    {
        /// <summary>
        /// Code 0x17. The KPK value follows the operator code, at KPKValueLenghtInBytes bytes.
        /// </summary>
        public CloseDocumentWithKpkCommand(DateTime closeDate, byte operCode, long kpkValue)
            : base(0x17, closeDate, operCode, kpkValue.ToBytesAsBcd(EklzProtocolConstants.KPKValueLenghtInBytes))
        {
        }
    }

    public class CloseShiftWithKpkCommand : CloseShiftCommand
    {
        /// <summary>
        /// Code 0x19, the KPK form of 0x18.
        /// </summary>
        public CloseShiftWithKpkCommand(DateTime closeDate, byte operatorCode, long kpkValue)
            : base(0x19, closeDate, operatorCode, kpkValue.ToBytesAsBcd(EklzProtocolConstants.KPKValueLenghtInBytes))
        {
        }
    }

    public class ActivizationWithKpkCommand : ActivizationCommand
    {
        /// <summary>
        /// Code 0x1B. Only this variant sends Activiation.KpkValue.
        /// </summary>
        public ActivizationWithKpkCommand(Activiation activization)
            : base(0x1B, activization, activization.KpkValue.ToBytesAsBcd(EklzProtocolConstants.KPKValueLenghtInBytes))
        {
        }
    }
}
