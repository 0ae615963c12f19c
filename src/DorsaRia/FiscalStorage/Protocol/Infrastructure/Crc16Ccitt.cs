using System;

namespace DorsaRia.FiscalStorage.Protocol.Infrastructure
{
    public enum InitialCrcValue : ushort
    {
        NonZero1 = 0xFFFF,
    }

    /// <summary>
    /// CRC-16/CCITT: polynomial 0x1021, most significant bit first, no final XOR.
    /// </summary>
    public class Crc16Ccitt
    {
        private const ushort Polynomial = 0x1021;
        private readonly ushort _initialValue;

        public Crc16Ccitt(InitialCrcValue initialValue)
        {
            _initialValue = (ushort) initialValue;
        }

        /// <summary>
        /// The CRC in BitConverter byte order (low byte first on x86), like the frame's length.
        /// </summary>
        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            var crc = _initialValue;
            foreach (var b in bytes)
            {
                crc ^= (ushort) (b << 8);
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort) ((crc << 1) ^ Polynomial) : (ushort) (crc << 1);
                }
            }
            return BitConverter.GetBytes(crc);
        }
    }
}
