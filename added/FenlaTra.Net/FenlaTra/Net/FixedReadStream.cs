/*
 * Limits reading from a stream or socket to one block of a fixed byte count, so a caller can hand
 * out one length-prefixed block at a time. Each constructor keeps only its source and the length.
 * Read pulls from whichever source was given. Dispose drains the rest of the block through that
 * same Read, so the shared source ends exactly at the block's end. Only reading is supported;
 * writing, seeking and setting the length throw.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace FenlaTra.Net
{
    /// <summary>
    /// Read-only view of the next length bytes of a stream or socket; length -1 means no limit.
    /// A read waits until the requested bytes arrived or the source ended, and Dispose skips what
    /// was left unread, so the source is then at the start of the next block. The source is not
    /// closed.
    /// </summary>
    internal class FixedReadStream : Stream
    {
        private Stream stream;
        private Socket socket;
        private readonly int length;
        private int position;
        private bool disposed;

        public FixedReadStream(Stream src, int length)
        {
            if (src == null) throw new ArgumentNullException("src");
            this.stream = src;
            this.length = length;
        }

        public FixedReadStream(Socket src, int length)
        {
            if (src == null) throw new ArgumentNullException("src");
            this.socket = src;
            this.length = length;
        }

        public override bool CanRead { get { return !disposed; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return false; } }

        public override long Length
        {
            get
            {
                if (length < 0) throw new NotSupportedException();
                return length;
            }
        }

        public override long Position
        {
            get { return position; }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (disposed) throw new ObjectDisposedException(GetType().Name);
            // The request is cut to what is left of the block. For example, length 10 with
            // position 7 turns a request for 100 bytes into 3. With length -1 no cut is made.
            if (length >= 0 && count > length - position)
                count = length - position;

            int total = 0;
            // Loops because one Receive or Read may return fewer bytes than asked. A zero return
            // means the source ended, and the partial total is returned.
            while (total < count)
            {
                int read = socket != null
                    ? socket.Receive(buffer, offset + total, count - total, SocketFlags.None)
                    : stream.Read(buffer, offset + total, count - total);
                if (read <= 0)
                    break;
                total += read;
            }
            position += total;
            return total;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                // Nothing is skipped with length -1 or when the block is fully read. The remainder
                // is read in chunks of at most 4096 bytes and discarded, stopping early if the
                // source ends first. disposed is set only afterwards because Read throws once it
                // is true.
                if (length > position)
                {
                    byte[] skip = new byte[Math.Min(4096, length - position)];
                    while (position < length && Read(skip, 0, skip.Length) > 0)
                    {
                    }
                }
                disposed = true;
            }
            base.Dispose(disposing);
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
