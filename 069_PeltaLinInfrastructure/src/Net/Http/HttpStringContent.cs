/*
 * Wraps a string as a request body with a media type and charset. Initialize encodes the text once
 * and caches the bytes that Length, GetBytes and WriteTo read, and those accessors throw
 * InvalidOperationException until it has run. Text and GetText are virtual and BuildBytes goes
 * through GetText, so a subclass can supply the text that gets encoded.
 */
using System;
using System.Text;
using System.IO;
using PeltaLin.Infrastructure.Net.Http.Interfaces;

namespace PeltaLin.Infrastructure.Net.Http
{
    public class HttpStringContent : IHttpStringContent
    {
        private readonly string _mediaType;
        private byte[] _precomputedBytes;

        public HttpStringContent()
            : this(null, Encoding.UTF8, "text/plain")
        {
        }

        public HttpStringContent(string text)
            : this(text, Encoding.UTF8, "text/plain")
        {
        }

        public HttpStringContent(string text, Encoding encoding, string mediaType)
        {
            this.Text = text;
            this.Encoding = encoding ?? Encoding.UTF8;
            // A null or empty media type falls back to text/plain, so ContentType always has a
            // type before the charset.
            this._mediaType = string.IsNullOrEmpty(mediaType) ? "text/plain" : mediaType;
        }

        /// <summary>
        /// 获取文本内容
        /// </summary>
         public virtual string Text { get; private set; }
        /// <summary>
        /// 获取内容编码
        /// </summary>
        public Encoding Encoding { get; private set; }

        /// <summary>
        /// 获取内容类型，包含字符集
        /// </summary>
        public string ContentType
        {
            get
            {
                // With the defaults this gives "text/plain; charset=utf-8"; the charset follows
                // any encoding later set by Initialize.
                return string.Format("{0}; charset={1}", this._mediaType, this.Encoding.WebName);
            }
        }

        /// <summary>
        /// 获取内容长度（字节）；必须调用 Initialize 之后才可获取
        /// </summary>
        public long Length
        {
            get
            {
                if (_precomputedBytes == null)
                    throw new InvalidOperationException("必须在调用 Initialize() 方法之后使用 Length 属性");
                return _precomputedBytes.Length;
            }
        }
        /// <summary>
        /// 获取文本
        /// </summary>
       public virtual string GetText()
        {
            return this.Text ?? string.Empty;
        }

        /// <summary>
        /// 获取内容字节数组；必须先调用 Initialize
        /// </summary>
        public virtual byte[] GetBytes()
        {
            // Returns the cached array itself, so changes made to it alter what WriteTo sends.
            if (_precomputedBytes == null)
                throw new InvalidOperationException("必须在调用 Initialize() 方法之后使用 GetBytes()");
            return _precomputedBytes;
        }

        private byte[] BuildBytes()
        {
            string content = GetText();
            // Null or empty text gives a zero-length array rather than null, so after Initialize
            // Length is 0 and the accessors stop throwing.
            if (string.IsNullOrEmpty(content))
                return new byte[0];
            return this.Encoding.GetBytes(content);
        }

        /// <summary>
        /// 将预计算的字节写入目标流；必须在调用 Initialize 之后
        /// </summary>
        public void WriteTo(System.IO.Stream target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            if (_precomputedBytes == null)
                throw new InvalidOperationException("必须在调用 Initialize() 方法之后使用 WriteTo()");

            target.Write(_precomputedBytes, 0, _precomputedBytes.Length);
        }

        /// <summary>
        /// 初始化内容，应用编码并预计算用于写入的字节；可以在需要知道长度之前调用
        /// </summary>
        public void Initialize(Encoding encoding)
        {
            // A null encoding keeps the current one; otherwise the new encoding is used for both
            // the bytes and the ContentType charset.
            if (encoding != null)
                this.Encoding = encoding;

            _precomputedBytes = BuildBytes();
        }
    }
}
