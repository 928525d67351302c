using System.Collections.Generic;

namespace FenlaTra.Net
{
    /// <summary>
    /// Keeps up to maxCacheSize spare buffers, each exactly bufferSize bytes long. GetBuffer
    /// allocates a new buffer when none is cached.
    /// </summary>
    public class BufferPool
    {
        private readonly int bufferSize;
        private readonly int maxCacheSize;
        private readonly Stack<byte[]> bufferList = new Stack<byte[]>();

        public BufferPool(int bufferSize, int maxCacheSize)
        {
            this.bufferSize = bufferSize;
            this.maxCacheSize = maxCacheSize;
        }

        /// <summary>
        /// The cache cap defaults to 64 buffers.
        /// </summary>
        public BufferPool(int bufferSize)
            : this(bufferSize, 64)
        {
        }

        public int BufferSize
        {
            get { return bufferSize; }
        }

        public byte[] GetBuffer()
        {
            lock (bufferList)
            {
                if (bufferList.Count > 0)
                    return bufferList.Pop();
            }
            return new byte[bufferSize];
        }

        /// <summary>
        /// Null buffers, buffers of another length and buffers beyond the cap are not kept.
        /// </summary>
        public bool ReturnBuffer(byte[] buffer)
        {
            if (buffer == null || buffer.Length != bufferSize)
                return false;
            lock (bufferList)
            {
                if (bufferList.Count >= maxCacheSize)
                    return false;
                bufferList.Push(buffer);
            }
            return true;
        }
    }
}
