namespace Device.Protocol.Commands
{
    /// <summary>
    /// Not a query, so a lost reply never makes the number be written twice.
    /// </summary>
    public class WriteSerialNumberCommand : EklzCommand
    {
        public WriteSerialNumberCommand(long number)
            : base(0x1D, "Ошибка записи номера ЭКЛЗ", false, number.ToBytesAsBcd(EklzProtocolConstants.EklzNumberLenghtInBytes))
        {
        }
    }

    public class WriteKPKNumberCommand : EklzCommand
    {
        public WriteKPKNumberCommand(long number)
            : base(0x1C, "Ошибка записи номера КПК активизации", false, number.ToBytesAsBcd(EklzProtocolConstants.KPKNumberLenghtInBytes))
        {
        }
    }

    /// <summary>
    /// Activation: date and time, RNM, INN, line format; the KPK variant adds the KPK value.
    /// </summary>
    public class ActivizationCommand : EklzCommand
    {
        public ActivizationCommand(Activiation activization)
            : this(0x1A, activization, new byte[0])
        {
        }

        /// <summary>
        /// Parameter order: date and time, RNM, INN, format byte, then the KPK value, which is
        /// empty for code 0x1A. The format goes as a raw byte, not packed decimal.
        /// </summary>
        protected ActivizationCommand(byte code, Activiation activization, byte[] kpkValue)
            : base(code, "Ошибка активизации ЭКЛЗ", false, ToBytes(activization.DateTime),
                   activization.Rnm.ToBytesAsBcd(EklzProtocolConstants.RnmLengthInBytes),
                   activization.Inn.ToBytesAsBcd(EklzProtocolConstants.InnLengthInBytes),
                   new[] { activization.Format }, kpkValue)
        {
        }
    }

    public class InitializeEklzCommand : EklzCommand
    {
        /// <summary>
        /// No parameters. It is a modification, so it is sent once.
        /// </summary>
        public InitializeEklzCommand()
            : base(0x1E, "Ошибка инициализации ЭКЛЗ", false)
        {
        }
    }

    /// <summary>
    /// Sends the rate's id; a rate without one throws.
    /// </summary>
    public class SetBaudRateCommand : EklzCommand
    {
        /// <summary>
        /// The id is looked up when the command is built, so an unsupported rate throws before
        /// anything is sent.
        /// </summary>
        public SetBaudRateCommand(int baudRate)
            : base(0x1F, "Ошибка установки скорости обмена", false, new[] { EklzProtocolConstants.GetBaudRateIdFor(baudRate) })
        {
        }
    }

    public class OpenSessionCommand : EklzCommand
    {
        /// <summary>
        /// EklzPassword has already checked the range, so only valid passwords reach the request.
        /// </summary>
        public OpenSessionCommand(EklzPassword techPassword)
            : base(0x20, "Ошибка открытия сеанса ЦТО", false, techPassword.ToBytes())
        {
        }
    }

    public class ChangePasswordCommand : EklzCommand
    {
        /// <summary>
        /// The new password is sent, not the current one.
        /// </summary>
        public ChangePasswordCommand(EklzPassword newPassword)
            : base(0x21, "Ошибка смены пароля ЦТО", false, newPassword.ToBytes())
        {
        }
    }

    public class DeletePasswordCommand : EklzCommand
    {
        public DeletePasswordCommand(EklzPassword techPassword)
            : base(0x22, "Ошибка удаления пароля ЦТО", false, techPassword.ToBytes())
        {
        }
    }
}
