using System;
using System.Text;
using Device;
using DorsaRia.FiscalStorage.Protocol.Infrastructure;

namespace DorsaRia.FiscalStorage.Protocol.Commands.Requests
{
    /// <summary>
    /// A request made of its command code and fixed parameter bytes.
    /// </summary>
    public abstract class FSRequest : IPrinterRequest
    {
        private readonly byte[] _parameters;

        protected FSRequest(byte commandCode, params byte[] parameters)
        {
            CommandCode = commandCode;
            // Kept as given; ToBytes writes it after the code on every call.
            _parameters = parameters;
        }

        public byte CommandCode { get; }

        public byte[] ToBytes()
        {
            using (var writer = new ByteWriter())
            {
                // The array is taken before the writer is disposed.
                return writer.WriteByte(CommandCode).WriteBytes(_parameters).ToArray();
            }
        }
    }

    public class ReadVersionRequest : FSRequest
    {
        public ReadVersionRequest() : base(FSCommands.ReadVersion) { }
    }

    public class ReadSerialNumberRequest : FSRequest
    {
        public ReadSerialNumberRequest() : base(FSCommands.ReadSerialNumber) { }
    }

    public class ReadStatusRequest : FSRequest
    {
        public ReadStatusRequest() : base(FSCommands.ReadStatus) { }
    }

    /// <summary>
    /// The number goes as ASCII text.
    /// </summary>
    public class WriteSerialNumberRequest : FSRequest
    {
        /// <summary>
        /// No length or terminator is added. Characters outside ASCII become '?'.
        /// </summary>
        public WriteSerialNumberRequest(string number) : base(FSCommands.WriteSerialNumber, Encoding.ASCII.GetBytes(number)) { }
    }

    public class ResetStateRequest : FSRequest
    {
        public ResetStateRequest(byte parameter) : base(FSCommands.ResetState, parameter) { }
    }

    /// <summary>
    /// The password requests send the password's 16 packed-decimal bytes.
    /// </summary>
    public class OpenSessionRequest : FSRequest
    {
        public OpenSessionRequest(EklzPassword password) : base(FSCommands.OpenSession, password.ToBytes()) { }
    }

    public class ChangePasswordRequest : FSRequest
    {
        public ChangePasswordRequest(EklzPassword password) : base(FSCommands.ChangePassword, password.ToBytes()) { }
    }

    public class DeletePasswordRequest : FSRequest
    {
        public DeletePasswordRequest(EklzPassword password) : base(FSCommands.DeletePassword, password.ToBytes()) { }
    }

    /// <summary>
    /// Numbers go in BitConverter byte order (little-endian), 4 bytes, or 2 for the shift number.
    /// </summary>
    public class WriteFirstDocumentNumberRequest : FSRequest
    {
        /// <summary>
        /// For example, 1 goes as 01 00 00 00, and shift number 1 as 01 00.
        /// </summary>
        public WriteFirstDocumentNumberRequest(uint number) : base(FSCommands.WriteFirstDocumentNumber, BitConverter.GetBytes(number)) { }
    }

    public class WriteNextShiftNumberRequest : FSRequest
    {
        public WriteNextShiftNumberRequest(ushort number) : base(FSCommands.WriteNextShiftNumber, BitConverter.GetBytes(number)) { }
    }

    public class WriteNextFpRequest : FSRequest
    {
        public WriteNextFpRequest(uint number) : base(FSCommands.WriteNextFp, BitConverter.GetBytes(number)) { }
    }

    /// <summary>
    /// One byte per setting, 1 for on and 0 for off.
    /// </summary>
    public class WriteSettingsRequest : FSRequest
    {
        /// <summary>
        /// The ofdIsm byte goes first, then the log byte.
        /// </summary>
        public WriteSettingsRequest(bool ofdIsm, bool log) : base(FSCommands.WriteSettings, (byte) (ofdIsm ? 1 : 0), (byte) (log ? 1 : 0)) { }
    }

    public class UpdateCommand : FSRequest
    {
        public UpdateCommand() : base(FSCommands.Update) { }
    }

    public class UpdateEFNB1Command : FSRequest
    {
        public UpdateEFNB1Command() : base(FSCommands.ExtendedCommand) { }
    }
}
