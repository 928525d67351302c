/*
 * Buffers bytes in a growable array of fixed-size blocks taken from a BufferPool, so data can be
 * appended and then read out or passed on without one large contiguous array. Writes always append
 * at length, while Read, Fill and CreateArraySegments consume from position up to length, so the
 * stream works like a queue with two cursors. Skip, SuspendWrite and ResumeWrite let a caller
 * reserve a gap, write later data, then rewind the write end to fill the gap and restore it.
 * Blocks are fetched lazily on first write and go back to the pool in Dispose, after which members
 * that call CheckDisposed throw IOException.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PeltaLin.Core.SmHelpers
{
    internal class CacheStream : Stream
    {
        #region - class members -

        BufferPool pool;
        /// <summary>
        /// Slot i holds the block covering bytes i*BufferSize up to (i+1)*BufferSize. A slot stays
        /// null until a write reaches it. Dispose sets the whole array to null, which is what
        /// CheckDisposed tests.
        /// </summary>
        byte[][] buffers;
        /// <summary>
        /// Read cursor: the next byte that Read or Fill will hand out. The Position setter keeps it
        /// between 0 and length.
        /// </summary>
        int position;
        /// <summary>
        /// Write end: the count of valid bytes and the offset where the next write lands.
        /// </summary>
        int length;

        #endregion

        #region - class methods -

        /// <summary>
        /// bufferBlockCount sets only the number of block slots; no block is taken from the pool
        /// until a write needs it.
        /// </summary>
        public CacheStream(BufferPool bufferPool, int bufferBlockCount)
        {
            pool = bufferPool;
            buffers = new byte[bufferBlockCount][];//内存块的最小长度
        }

        void CheckDisposed()
        {
            if (buffers == null) throw new IOException("流已释放！");
        }

        #endregion

        #region - class property -

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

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
                // Only offsets already written can be chosen, so a value above length never
                // reaches the int cast.
                if (value < 0 || value > length)
                {
                    throw new ArgumentOutOfRangeException("value", string.Format("设置的“Position”的大小“{0}”不合法！", value));
                }

                position = (int)value;
            }
        }

        public override void Flush()
        {
            //no impl.
        }

        #endregion

        #region - class methods -

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            if (offset < 0) throw new ArgumentOutOfRangeException("offset");
            if (count <= 0 || offset + count > buffer.Length) throw new ArgumentOutOfRangeException("count");

            // A request for more than is buffered is clamped. Once position reaches length the
            // clamp makes count 0, and Read returns 0 without copying.
            if (count > length - position)
            {
                count = length - position;
            }

            int vc = count;
            if (vc > 0)
            {
                do
                {
                    // Splits the cursor into block and offset. With BufferSize 4096 and position
                    // 5000, index is 1, buffIndex 904 and reCount 3192, so a 4000-byte read copies
                    // 3192 bytes from block 1 and then 808 from the start of block 2.
                    int index = position / pool.BufferSize;
                    int buffIndex = position % pool.BufferSize;
                    int reCount = pool.BufferSize - buffIndex;

                    int curCount = vc;
                    if (curCount > reCount) curCount = reCount;

                    Buffer.BlockCopy(buffers[index], buffIndex, buffer, offset, curCount);
                    position += curCount;
                    vc -= curCount;
                    offset += curCount;
                } while (vc > 0);
            }

            return count;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            CheckDisposed();
            // Length can only shrink or stay the same; bytes past the new length stay in their
            // blocks until later writes overwrite them.
            if (value < 0 || value > length)
                throw new ArgumentOutOfRangeException("value", string.Format("设置的“Length”的大小“{0}”不合法！", value));
            this.length = (int)value;
        }

        void InternalWrite(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            int newLength = length + count;
            // Grows the slot array when the new end would pass the last slot, rounding to the next
            // multiple of 64 above the need. Needing 70 blocks gives ((70 >> 6) + 1) << 6 = 128,
            // and needing exactly 64 also gives 128.
            if (newLength > buffers.Length * pool.BufferSize)
            {
                int blockCount = newLength / pool.BufferSize;
                if (newLength % pool.BufferSize > 0) blockCount++;
                blockCount = (blockCount >> 6) + 1 << 6;
                Array.Resize(ref buffers, blockCount);
            }

            do
            {
                int index = length / pool.BufferSize;
                int buffIndex = length % pool.BufferSize;
                int reCount = pool.BufferSize - buffIndex;

                int curCount = count;
                if (curCount > reCount) curCount = reCount;

                var bf = buffers[index];
                // A block is taken from the pool the first time a write reaches its slot.
                if (bf == null)
                {
                    buffers[index] = bf = pool.GetBuffer();
                }
                // With a null buffer, as Skip passes, the bytes are reserved by moving length
                // forward, but their contents are whatever the pooled block already held.
                if (buffer != null)
                    Buffer.BlockCopy(buffer, offset, bf, buffIndex, curCount);
                length += curCount;
                offset += curCount;
                count -= curCount;
            } while (count > 0);
        }


        /// <summary>
        /// Hands every buffered byte from position to length to the filler, one span per block. It
        /// then moves position to length and returns how many bytes were handed out, or 0 when
        /// nothing was pending.
        /// </summary>
        int InnerFill(IBufferFill filler)
        {
            int actFill = 0;
            if (length > position)
            {
                actFill = length - position;
                int index = position / pool.BufferSize;
                int buffIndex = position % pool.BufferSize;
                while (position < length)
                {
                    int overFill = pool.BufferSize - buffIndex;
                    int curCount = length - position;
                    if (overFill > curCount) overFill = curCount;

                    // The span is the stream's own block, not a copy, so the segment filler's
                    // entries point into pooled memory that Dispose returns to the pool.
                    filler.WriteBuffer(buffers[index], buffIndex, overFill);
                    position += overFill;
                    index++;
                    buffIndex = 0;
                }
            }
            return actFill;
        }
        public int Fill(Stream dest)
        {
            return InnerFill(new StreamBufferFill(dest));
        }
        public int Fill(IList<ArraySegment<byte>> dest)
        {
            return InnerFill(new ByteArraySegmentBufferFill(dest));
        }


        /// <summary>
        /// Appends exactly src.Length bytes, read from src's current position straight into the
        /// blocks. If src ends before that many bytes arrive, an Exception is thrown, and the bytes
        /// already copied stay in the stream.
        /// </summary>
        public void WriteFrom(Stream src)
        {


            int count = (int)src.Length;
            if (count <= 0) return;

            int newLength = length + count;
            if (newLength > buffers.Length * pool.BufferSize)
            {
                int blockCount = newLength / pool.BufferSize;
                if (newLength % pool.BufferSize > 0) blockCount++;
                blockCount = (blockCount >> 6) + 1 << 6;
                Array.Resize(ref buffers, blockCount);
            }
            do
            {
                int index = length / pool.BufferSize;
                int buffIndex = length % pool.BufferSize;
                int reCount = pool.BufferSize - buffIndex;

                int curCount = count;
                if (curCount > reCount) curCount = reCount;




                var bf = buffers[index];
                if (bf == null)
                {
                    buffers[index] = bf = pool.GetBuffer();
                }

                int outCount=src.Read(bf, buffIndex,curCount);

                  if (outCount <=0)
                  {
                    throw new Exception("无法从来源流中读取更多的数据来填充当前流。");    
                  }


                length += outCount;
                count -= outCount;
            } while (count > 0);

        }



        /// <summary>
        /// Consumes the pending bytes the same way Fill does, returning segments that share the
        /// stream's blocks.
        /// </summary>
        public IList<ArraySegment<byte>> CreateArraySegments()
        {
            var list = new List<ArraySegment<byte>>();
            Fill(list);
            return list;
        }

        /// <summary>
        /// Reserves count bytes at the end and returns the offset where the gap starts, for a later
        /// SuspendWrite.
        /// </summary>
        public int Skip(int count)
        {
            int index = this.length;
            InternalWrite(null, 0, count);
            return index;
        }
        /// <summary>
        /// Moves the write end back to newPos so that following writes overwrite from there, and
        /// returns the old length to pass to ResumeWrite. It returns -1 and changes nothing when
        /// newPos is not before length. Example: Skip(4) returns 100, then 50 more bytes bring
        /// length to 154. SuspendWrite(100) returns 154, a 4-byte Write fills the gap, and
        /// ResumeWrite(154) restores length 154.
        /// </summary>
        public int SuspendWrite(int newPos)
        {
            if (newPos >= length)
            {
                return -1;
            }
            int oldLength = this.length;
            this.length = newPos;
            return oldLength;
        }
        /// <summary>
        /// Restores the saved end unless writes since SuspendWrite already went beyond it, in which
        /// case the larger length stays.
        /// </summary>
        public void ResumeWrite(int lastPos)
        {
            if (lastPos > length)//已经写搬运物了
            {
                this.length = lastPos;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null) throw new ArgumentNullException("buffer");
            InternalWrite(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            // buffers is cleared before the blocks go back to the pool, so a second Dispose does
            // nothing and CheckDisposed sees the stream as closed.
            base.Dispose(disposing);
            if (buffers != null)
            {
                var bfs = buffers;
                buffers = null;
                pool.ReturnBuffers(bfs);
            }
        }

        #endregion

        #region - class -

        /// <summary>
        /// Adapter that lets InnerFill send each span to a Stream through Write;
        /// ByteArraySegmentBufferFill below collects the spans as ArraySegment entries instead.
        /// </summary>
        class StreamBufferFill : IBufferFill
        {
            Stream stream;
            public StreamBufferFill(Stream stream)
            {
                this.stream = stream;
            }

            #region IBufferFill 成员

            public void WriteBuffer(byte[] src, int offset, int count)
            {
                stream.Write(src, offset, count);
            }

            #endregion
        }
        class ByteArraySegmentBufferFill : IBufferFill
        {
            IList<ArraySegment<byte>> list;
            public ByteArraySegmentBufferFill(IList<ArraySegment<byte>> list)
            {
                this.list = list;
            }

            #region IBufferFill 成员

            public void WriteBuffer(byte[] src, int offset, int count)
            {
                list.Add(new ArraySegment<byte>(src, offset, count));
            }

            #endregion
        }
        interface IBufferFill
        {
            void WriteBuffer(byte[] src, int offset, int count);
        }

        #endregion
    }
}
