using System;

namespace Device.Infrastructure
{
    /// <summary>
    /// Reads a byte array from the front; reading past its end throws.
    /// </summary>
    public class ByteReader
    {
        private readonly byte[] _data;
        private int _position;

        public ByteReader(byte[] data)
        {
            // The array is kept, not copied. A null array throws on the first read.
            _data = data;
        }

        public byte ReadByte()
        {
            return ReadBytes(1)[0];
        }

        public byte[] ReadBytes(int count)
        {
            // Negative counts and reads past the end throw, so a short reply fails instead of
            // yielding zeros.
            if (count < 0 || _position + count > _data.Length)
            {
                throw new ArgumentOutOfRangeException("count", "Cannot read {0} bytes at position {1} of {2}".F(count, _position, _data.Length));
            }
            var result = new byte[count];
            Array.Copy(_data, _position, result, 0, count);
            _position += count;
            return result;
        }

        public byte[] ReadToEnd()
        {
            // Gives an empty array once everything has been read.
            return ReadBytes(_data.Length - _position);
        }
    }
}
