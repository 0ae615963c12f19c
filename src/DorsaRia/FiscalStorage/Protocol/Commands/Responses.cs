using System;
using System.Text;

namespace DorsaRia.FiscalStorage.Protocol.Commands.Responses
{
    /// <summary>
    /// Each response reads the whole reply, the result code at offset 0.
    /// Reply: result, version 16 ASCII (zero-padded), software type (0 for the debug/MGM build).
    /// </summary>
    public class ReadVersionResponse
    {
        public string Version { get; }
        public byte SoftwareType { get; }

        public ReadVersionResponse(byte[] data)
        {
            Version = Encoding.ASCII.GetString(data, 1, 16).TrimEnd('\0');
            SoftwareType = data[17];
        }
    }

    /// <summary>
    /// Reply: result, serial number 16 ASCII.
    /// </summary>
    public class ReadSerialNumberResponse
    {
        public string SerialNumber { get; }

        public ReadSerialNumberResponse(byte[] data)
        {
            SerialNumber = Encoding.ASCII.GetString(data, 1, 16);
        }
    }

    /// <summary>
    /// Reply: result, life phase, current document, document data, shift state, warning flags,
    /// date and time 5 bytes, serial number 16 ASCII, last document number 4 bytes little-endian.
    /// </summary>
    public class ReadStatusResponse
    {
        public byte LifetimeFlags { get; }
        public string SerialNumber { get; }
        public uint FDNumber { get; }
        public byte ShiftState { get; }

        public ReadStatusResponse(byte[] data)
        {
            LifetimeFlags = data[1];
            ShiftState = data[4];
            SerialNumber = Encoding.ASCII.GetString(data, 11, 16);
            FDNumber = BitConverter.ToUInt32(data, 27);
        }
    }
}
