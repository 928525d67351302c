/*
 * Wraps a byte array, or a slice of one, as HTTP content with a content type, and hands the bytes
 * out as an array or by writing them to a stream. Every constructor ends in the four-argument one,
 * which checks the slice once so the other members can rely on _offset and _count.
 */
using System;
using System.IO;
using System.Text;

namespace PeltaLin.Infrastructure.Net.Http
{
    public class HttpBytesContent : IHttpContent
    {
        private readonly byte[] _buffer;
        private readonly int _offset;
        private readonly int _count;
        private readonly string _contentType;

        public HttpBytesContent(byte[] bytes)
            : this(bytes, 0, bytes == null ? 0 : bytes.Length, null)
        {
        }

        public HttpBytesContent(byte[] bytes, string contentType)
            : this(bytes, 0, bytes == null ? 0 : bytes.Length, contentType)
        {
        }

        /// <summary>
        /// A null array is allowed only with count 0, and it then becomes an empty array at offset
        /// 0. For example, a 10-byte array accepts offset 10 with count 0 but rejects offset 4 with
        /// count 7.
        /// </summary>
        public HttpBytesContent(byte[] bytes, int offset, int count, string contentType)
        {
            if (bytes == null && count != 0)
                throw new ArgumentNullException("bytes");

            if (bytes != null)
            {
                if (offset < 0 || offset > bytes.Length) throw new ArgumentOutOfRangeException("offset");
                if (count < 0 || count > bytes.Length - offset) throw new ArgumentOutOfRangeException("count");
            }

            _buffer = bytes ?? new byte[0];
            _offset = bytes == null ? 0 : offset;
            _count = count;
            // A null or blank type falls back to application/octet-stream.
            _contentType = string.IsNullOrWhiteSpace(contentType) ? "application/octet-stream" : contentType;
        }

        public string ContentType 
        { 
            get { return _contentType; } 
        }

        public long Length 
        { 
            get { return _count; } 
        }

        public byte[] GetBytes()
        {
            // When the slice covers the whole array, the caller's array itself is returned rather
            // than a copy.
            if (_offset == 0 && _count == _buffer.Length) return _buffer;

            byte[] bytes = new byte[_count];
            Buffer.BlockCopy(_buffer, _offset, bytes, 0, _count);
            return bytes;
        }

        public void WriteTo(Stream target)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            if (_count <= 0) return;
            target.Write(_buffer, _offset, _count);
        }

        /// <summary>
        /// There is nothing to prepare, because the bytes are fixed at construction.
        /// </summary>
        public void Initialize(Encoding encoding)
        {
        }
    }
}
