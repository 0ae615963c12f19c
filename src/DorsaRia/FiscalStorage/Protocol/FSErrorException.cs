using System;

namespace DorsaRia.FiscalStorage.Protocol
{
    /// <summary>
    /// A command that the fiscal storage answered with a non-zero result code.
    /// </summary>
    public class FSErrorException : Exception
    {
        public byte CommandCode { get; }
        public int ErrorCode { get; }

        public FSErrorException(byte commandCode, int errorCode, string message)
            : base(message)
        {
            CommandCode = commandCode;
            ErrorCode = errorCode;
        }

        public FSErrorException(byte commandCode, int errorCode, string message, Exception inner)
            : base(message, inner)
        {
            CommandCode = commandCode;
            ErrorCode = errorCode;
        }
    }
}
