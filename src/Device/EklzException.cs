using System;

namespace Device
{
    /// <summary>
    /// An error of the unit or of the link; a unit's result code comes with its description.
    /// </summary>
    public class EklzException : Exception
    {
        public int ErrorCode { get; private set; }

        public EklzException(string message)
            : base(message)
        {
        }

        public EklzException(int errorCode, string message)
            : base("{0}: {1}".F(message, EklzErrors.GetErrorDescription(errorCode)))
        {
            ErrorCode = errorCode;
        }

        public EklzException(string message, Exception inner)
            : base(message, inner)
        {
            var eklzException = inner as EklzException;
            if (eklzException != null)
            {
                ErrorCode = eklzException.ErrorCode;
            }
        }
    }
}
