using System;
using System.Collections.Generic;
using System.IO;

namespace FenlaTra.Net
{
    /// <summary>
    /// Stream kept in fixed-size blocks taken from a BufferPool. Writes always append at the end;
    /// reads go from Position, which can be set back to read again. Skip reserves space that
    /// SuspendWrite/ResumeWrite later fill in, e.g. a length written before the data it counts.
    /// All blocks go back to the pool on Dispose.
    /// </summary>
    public class CacheStream : Stream
    {
        private readonly BufferPool pool;
        private byte[][] buffers;
        private int position;
        private int length;

        public CacheStream(BufferPool bufferPool, int bufferBlockCount)
        {
            if (bufferPool == null) throw new ArgumentNullException("bufferPool");
            pool = bufferPool;
            // Initial number of block slots; the slot array grows when writes exceed it.
            buffers = new byte[Math.Max(1, bufferBlockCount)][];
        }

        private void CheckDisposed()
        {
            if (buffers == null) throw new ObjectDisposedException(GetType().Name);
        }

        public override bool CanRead { get { return buffers != null; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return buffers != null; } }

        public override long Length
        {
            get
            {
                CheckDisposed();
                return length;
            }
        }

        public override long Position
        {
            get
            {
                CheckDisposed();
                return position;
            }
            set
            {
                CheckDisposed();
                if (value < 0 || value > length)
                    throw new ArgumentOutOfRangeException("value", string.Format("设置的“Position”的大小“{0}”不合法！", value));
                position = (int)value;
            }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            if (count > length - position)
                count = length - position;
            int done = 0;
            while (done < count)
            {
                int index = position / pool.BufferSize;
                int buffIndex = position % pool.BufferSize;
                int curCount = Math.Min(count - done, pool.BufferSize - buffIndex);
                Buffer.BlockCopy(buffers[index], buffIndex, buffer, offset + done, curCount);
                position += curCount;
                done += curCount;
            }
            return done;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null) throw new ArgumentNullException("buffer");
            InternalWrite(buffer, offset, count);
        }

        /// <summary>
        /// Appends count bytes; a null buffer only reserves the space (see Skip).
        /// </summary>
        private void InternalWrite(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            while (count > 0)
            {
                byte[] block = GetWriteBlock();
                int buffIndex = length % pool.BufferSize;
                int curCount = Math.Min(count, pool.BufferSize - buffIndex);
                if (buffer != null)
                    Buffer.BlockCopy(buffer, offset, block, buffIndex, curCount);
                length += curCount;
                offset += curCount;
                count -= curCount;
            }
        }

        /// <summary>
        /// The block that holds the byte at length, fetched from the pool on first use.
        /// </summary>
        private byte[] GetWriteBlock()
        {
            int index = length / pool.BufferSize;
            if (index >= buffers.Length)
                Array.Resize(ref buffers, Math.Max(index + 1, buffers.Length * 2));
            byte[] block = buffers[index];
            if (block == null)
                buffers[index] = block = pool.GetBuffer();
            return block;
        }

        /// <summary>
        /// Appends the whole of src, taking its Length as the byte count; a source that ends
        /// early throws.
        /// </summary>
        public void WriteFrom(Stream src)
        {
            CheckDisposed();
            int count = (int)src.Length;
            while (count > 0)
            {
                byte[] block = GetWriteBlock();
                int buffIndex = length % pool.BufferSize;
                int curCount = Math.Min(count, pool.BufferSize - buffIndex);
                int read = src.Read(block, buffIndex, curCount);
                if (read <= 0)
                    throw new Exception("无法从来源流中读取更多的数据来填充当前流。");
                length += read;
                count -= read;
            }
        }

        /// <summary>
        /// Writes the bytes from Position to the end into dest and moves Position to the end.
        /// Returns the number of bytes written.
        /// </summary>
        public int Fill(Stream dest)
        {
            int count = 0;
            foreach (var segment in TakeSegments())
            {
                dest.Write(segment.Array, segment.Offset, segment.Count);
                count += segment.Count;
            }
            return count;
        }

        /// <summary>
        /// Adds the bytes from Position to the end to dest as segments of the pooled blocks (no
        /// copy, valid until Dispose) and moves Position to the end. Returns the number of bytes.
        /// </summary>
        public int Fill(IList<ArraySegment<byte>> dest)
        {
            int count = 0;
            foreach (var segment in TakeSegments())
            {
                dest.Add(segment);
                count += segment.Count;
            }
            return count;
        }

        public IList<ArraySegment<byte>> CreateArraySegments()
        {
            var list = new List<ArraySegment<byte>>();
            Fill(list);
            return list;
        }

        private List<ArraySegment<byte>> TakeSegments()
        {
            CheckDisposed();
            var list = new List<ArraySegment<byte>>();
            while (position < length)
            {
                int index = position / pool.BufferSize;
                int buffIndex = position % pool.BufferSize;
                int curCount = Math.Min(length - position, pool.BufferSize - buffIndex);
                list.Add(new ArraySegment<byte>(buffers[index], buffIndex, curCount));
                position += curCount;
            }
            return list;
        }

        /// <summary>
        /// Reserves count bytes at the end and returns their offset.
        /// </summary>
        public int Skip(int count)
        {
            int index = length;
            InternalWrite(null, 0, count);
            return index;
        }

        /// <summary>
        /// Moves the write end back to newPos, so the following writes land in space reserved by
        /// Skip. Returns the old end for ResumeWrite, or -1 if newPos is not before the end.
        /// </summary>
        public int SuspendWrite(int newPos)
        {
            if (newPos >= length)
                return -1;
            int oldLength = length;
            length = newPos;
            return oldLength;
        }

        /// <summary>
        /// Restores the end saved by SuspendWrite, unless the writes in between went past it.
        /// </summary>
        public void ResumeWrite(int lastPos)
        {
            if (lastPos > length)
                length = lastPos;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            CheckDisposed();
            if (value < 0 || value > length)
                throw new ArgumentOutOfRangeException("value");
            length = (int)value;
            if (position > length)
                position = length;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            byte[][] blocks = buffers;
            buffers = null;
            if (blocks != null)
            {
                foreach (byte[] block in blocks)
                {
                    if (block != null)
                        pool.ReturnBuffer(block);
                }
            }
        }
    }
}
