/*
 * Recycles byte arrays of one fixed size through a SafeChannel, so callers avoid allocating a new
 * buffer for every use. GetBuffer takes a cached array when one is available and otherwise
 * allocates. A returned array is kept only if it has exactly the pool's size and fewer than
 * maxCacheSize arrays are cached.
 */
using System;

namespace PeltaLin.Core.SmHelpers
{
    internal class BufferPool
    {
        private int bufferSize;
        private int maxCacheSize;
        private SafeChannel<byte[]> bufferList;

        public BufferPool(int bufferSize, int maxCacheSize)
        {
            this.bufferSize = bufferSize;
            this.maxCacheSize = maxCacheSize;
            this.bufferList = new SafeChannel<byte[]>();
        }

        /// <summary>
        /// Caps the cache at 64 buffers.
        /// </summary>
        public BufferPool(int bufferSize)
            : this(bufferSize, 64)
        {
        }

        public int BufferSize
        {
            get { return bufferSize; }
        }

        /// <summary>
        /// A pooled array still holds whatever bytes it last held; it is not cleared.
        /// </summary>
        public byte[] GetBuffer()
        {
            byte[] t;
            if (bufferList.TryPop(out t))
                return t;
            return new byte[bufferSize];
        }

        public bool ReturnBuffer(byte[] buffer)
        {
            // Null arrays, arrays of another size, and arrays returned once the cache is full are
            // dropped, and the method reports false.
            if (buffer != null && buffer.Length == bufferSize && bufferList.Count < maxCacheSize)
            {
                bufferList.Push(buffer);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops as soon as the cache is full and skips null or wrongly sized arrays.
        /// </summary>
        public void ReturnBuffers(params byte[][] buffers)
        {
            if (buffers != null && buffers.Length > 0)
            {
                foreach (byte[] p in buffers)
                {
                    if (bufferList.Count >= maxCacheSize)
                    {
                        break;
                    }
                    if (p != null && p.Length == bufferSize)
                        bufferList.Push(p);
                }
            }
        }
    }
}
