using System;

namespace Device
{
    /// <summary>
    /// The technician password: a number sent as packed decimal in PasswordLengthInBytes bytes.
    /// </summary>
    public class EklzPassword
    {
        public long Value { get; private set; }

        public EklzPassword(long value)
        {
            if (value < EklzProtocolConstants.MinPassword || value > EklzProtocolConstants.MaxPassword)
            {
                throw new ArgumentOutOfRangeException("value", "Пароль должен быть от {0} до {1}".F(EklzProtocolConstants.MinPassword, EklzProtocolConstants.MaxPassword));
            }
            Value = value;
        }

        public byte[] ToBytes()
        {
            return Value.ToBytesAsBcd(EklzProtocolConstants.PasswordLengthInBytes);
        }
    }
}
