/*
 * Serializes an arbitrary object to JSON and turns it into a request body with an application/json
 * content type whose charset follows the chosen encoding. Initialize runs GetText through
 * BuildBytes once and caches the encoded bytes. Length, GetBytes and WriteTo only read that cache
 * and throw InvalidOperationException until Initialize has run. Changes to Data made after
 * Initialize are not reflected until Initialize is called again.
 */
using System.Text;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Net.Http.Interfaces;

namespace PeltaLin.Infrastructure.Net.Http
{
    public class HttpJsonContent : IHttpStringContent, IHttpJsonContent
    {
        /// <summary>
        /// Cached encoded body; null means Initialize has not run yet, which is the condition every
        /// byte accessor checks before use.
        /// </summary>
        private byte[] _precomputedBytes;

        /// <summary>
        /// 初始化JSON内容（UTF-8）及设置请求体
        /// </summary>
        public HttpJsonContent()
            : this(null, Encoding.UTF8)
        {
        }

        /// <summary>
        /// 初始化JSON内容（UTF-8）及设置请求体
        /// </summary>
        public HttpJsonContent(object data)
            : this(data, Encoding.UTF8)
        {
        }

        /// <summary>
        /// 初始化JSON内容（指定编码）及设置请求体
        /// </summary>
        public HttpJsonContent(object data, Encoding Encoding)
        {
            // A null encoding falls back to UTF-8, so ContentType never reads WebName from a null
            // encoding after this constructor.
            this.Encoding = Encoding ?? Encoding.UTF8;
            this.Data = data;
        }

        public object Data { get; set; }

        /// <summary>
        /// 获取内容类型，包含字符集
        /// </summary>
        public string ContentType { get { return BuildContentType(Encoding); } }

        /// <summary>
        /// 获取使用的编码
        /// </summary>
        public Encoding Encoding { get; private set; }

        /// <summary>
        /// 获取内容长度（字节）。必须调用 Initialize 之后才可用
        /// </summary>
        public long Length
        {
            get
            {
                if (_precomputedBytes == null)
                    throw new System.InvalidOperationException("未调用 Initialize() 方法初始化，无法获取内容长度");
                return _precomputedBytes.Length;
            }
        }

        /// <summary>
        /// 获取内容字节数组，必须先调用 Initialize
        /// </summary>
        public byte[] GetBytes()
        {
            if (_precomputedBytes == null)
                throw new System.InvalidOperationException("未调用 Initialize() 方法初始化，无法获取字节数据");
            // Returns the cached array itself, so writing into it changes what WriteTo later
            // sends.
            return _precomputedBytes;
        }

        /// <summary>
        /// 构建字节数组
        /// </summary>
        private byte[] BuildBytes()
        {
            // A null JSON result becomes an empty string, giving a zero-length body instead of a
            // failure when encoding.
            var json = GetText() ?? string.Empty;
            return Encoding.GetBytes(json);
        }

        /// <summary>
        /// Called on every ContentType read, so the charset always follows any encoding later set
        /// by Initialize.
        /// </summary>
        private string BuildContentType(Encoding encoding)
        {
            // 常见写法：application/json; charset=utf-8
            return string.Format("application/json; charset={0}", encoding.WebName);
        }

        /// <summary>
        /// 获取文本内容
        /// </summary>
        public string GetText()
        {
          return  JsonHelper.ToJson<object>(this.Data,null);
        }

        /// <summary>
        /// 使用预计算的字节写入目标流。必须先调用 Initialize
        /// </summary>
        public void WriteTo(System.IO.Stream target)
        {
            if (target == null)
                throw new System.ArgumentNullException("target");

            if (_precomputedBytes == null)
                throw new System.InvalidOperationException("未调用 Initialize() 方法初始化，无法写入内容");

            target.Write(_precomputedBytes, 0, _precomputedBytes.Length);
        }

        /// <summary>
        /// 初始化内容，应用编码并预计算用于写入的字节，可以在需要知道长度之前调用
        /// </summary>
        public void Initialize(Encoding encoding)
        {
            // A null argument keeps the current encoding; a non-null one replaces it before the
            // bytes are built, so the cached body and the ContentType charset stay consistent.
            if (encoding != null)
                this.Encoding = encoding;

            _precomputedBytes = BuildBytes();
        }
    }
}
