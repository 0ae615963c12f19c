using System;
using System.IO;

namespace DorsaRia.FiscalStorage.Protocol.Infrastructure
{
    /// <summary>
    /// Collects bytes in order; each write returns the writer.
    /// </summary>
    public class ByteWriter : IDisposable
    {
        private readonly MemoryStream _stream = new MemoryStream();

        /// <summary>
        /// Returning the writer lets calls chain: WriteByte(code).WriteBytes(args).ToArray().
        /// </summary>
        public ByteWriter WriteByte(byte value)
        {
            _stream.WriteByte(value);
            return this;
        }

        public ByteWriter WriteBytes(byte[] values)
        {
            // A null array throws here; an empty one adds nothing.
            _stream.Write(values, 0, values.Length);
            return this;
        }

        public byte[] ToArray()
        {
            // Returns a copy, so later writes leave arrays already returned unchanged.
            return _stream.ToArray();
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
