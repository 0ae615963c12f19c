namespace DorsaRia.FiscalStorage.Protocol {
    using System;
    using DorsaRia.FiscalStorage.Protocol.Infrastructure;
    
    
    
    /// <summary>
    /// Error raised when received data cannot be parsed
    /// </summary>
    internal class DataParsingException : System.Exception {
        
        public DataParsingException() {
        }
        
        public DataParsingException(string message) : base(message) {
        }
        
        public DataParsingException(string message, System.Exception inner) : base(message, inner) {
        }
    }
    
    /// <summary>
    /// Message sent to the fiscal storage
    /// </summary>
    public class FSMessage {
        private readonly byte[] _data;
        public FSMessage(byte[] data) {
            // Keeps the caller's array, so changes made to it before ToBytes alter the frame.
            _data = data;
        }
        /// <summary>
        /// Converts current instance to byte array
        /// </summary>
        /// <returns>Instance bytes</returns>
        public Byte[] ToBytes() {
            using (var writer = new ByteWriter()) {
                // Frame is start byte 4, then the length in BitConverter byte order, the data and
                // the CRC. Lengths above 65535 wrap in the UInt16 cast.
                return writer.WriteByte(4).WriteBytes(BitConverter.GetBytes(((UInt16)(_data.Length)))).WriteBytes(_data).WriteBytes(this.CalculateCrc()).ToArray();
            }
        }
        // Calculates CRC code
        private byte[] CalculateCrc() {
            // length field and data
            var data = new byte[2 + _data.Length];
            // CRC covers the same two length bytes the frame sends, so both places must use the
            // same cast and byte order.
            var length = BitConverter.GetBytes(((UInt16)(_data.Length)));
            data[0] = length[0];
            data[1] = length[1];
            Buffer.BlockCopy(_data, 0, data, 2, _data.Length);
            var calculator = new Crc16Ccitt(InitialCrcValue.NonZero1);
            return calculator.ComputeChecksumBytes(data);
        }
    }
}
