/*
 * Collects received bytes in one array that grows as needed and hands chunks back from the front,
 * shifting what remains down to index 0. Only the first Length bytes of Buffer hold data, and a
 * reference taken from Buffer goes stale once AddBytes grows the array.
 */
using System;

namespace FenlaTra.Util
{
    /// <summary>
    /// Growing receive buffer: bytes are appended at the end and read from the front.
    /// </summary>
    public class ByteBuffer
    {
        private byte[] buffer = new byte[1024];
        private int length;

        public byte[] Buffer
        {
            get { return buffer; }
        }

        public int Length
        {
            get { return length; }
        }

        public void AddBytes(byte[] bytes, int offset, int count)
        {
            if (length + count > buffer.Length)
            {
                // The array doubles, or grows to the exact need when doubling is too small. With
                // 1000 bytes held in 1024, adding 100 gives 2048 and adding 3000 gives 4000.
                byte[] larger = new byte[Math.Max(buffer.Length * 2, length + count)];
                System.Buffer.BlockCopy(buffer, 0, larger, 0, length);
                buffer = larger;
            }
            System.Buffer.BlockCopy(bytes, offset, buffer, length, count);
            length += count;
        }

        /// <summary>
        /// Takes count bytes off the front.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            // Asking for more than is stored returns only what is there, and the leftover bytes
            // move to the front so reads always start at 0.
            count = Math.Min(count, length);
            byte[] result = new byte[count];
            System.Buffer.BlockCopy(buffer, 0, result, 0, count);
            System.Buffer.BlockCopy(buffer, count, buffer, 0, length - count);
            length -= count;
            return result;
        }

        public void Reset()
        {
            // The array and its old bytes stay in place; only the count is cleared.
            length = 0;
        }
    }
}
