/*
 * Builds a multipart/form-data body from text, JSON and file fields, storing each field as one
 * fully formatted byte part. Every part starts with the boundary delimiter, carries its own
 * headers and ends with CRLF. Initialize concatenates the parts in insertion order, appends the
 * closing delimiter and caches the result. Length, GetBytes and WriteTo only read that cache and
 * throw InvalidOperationException before Initialize. Fields added afterwards appear only once
 * Initialize runs again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PeltaLin.Core.Json;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// 以 multipart/form-data 方式提交内容，支持文件上传
    /// </summary>
    public class HttpMsMultiPartFormContent : IHttpContent
    {
        /// <summary>
        /// Each entry is one complete encoded part, kept in the order the Add methods were called.
        /// </summary>
        private readonly List<byte[]> _parts = new List<byte[]>();
        private readonly string _boundary;
        private readonly Encoding _encoding;
        private byte[] _precomputedBytes;

        public HttpMsMultiPartFormContent()
            : this(Encoding.UTF8)
        {
        }

        public HttpMsMultiPartFormContent(Encoding encoding)
        {
            _encoding = encoding ?? Encoding.UTF8;
            // The boundary is a fixed prefix followed by the current UTC tick count in
            // hexadecimal, set once per instance so ContentType and every part use the same
            // delimiter.
            _boundary = "----PeltaLinBoundary" + DateTime.UtcNow.Ticks.ToString("x");
        }

        /// <summary>
        /// Content-Type 包含边界
        /// </summary>
        public string ContentType
        {
            get
            {
                return string.Format("multipart/form-data; boundary={0}", _boundary);
            }
        }

        /// <summary>
        /// 返回已预计算的字节长度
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
        /// 添加普通文本字段（text/plain）
        /// </summary>
        public void AddString(string name, string value)
        {
            if (name == null) name = string.Empty;
            if (value == null) value = string.Empty;

            // For name "a" and value "1" with UTF-8 this yields
            // "--{boundary}\r\nContent-Disposition: form-data; name=\"a\"\r\nContent-Type:
            // text/plain; charset=utf-8\r\n\r\n1\r\n"; the empty line separates the part headers
            // from the value.
            var sb = new StringBuilder();
            sb.Append("--").Append(_boundary).Append("\r\n");
            sb.Append("Content-Disposition: form-data; name=\"").Append(name).Append("\"\r\n");
            sb.Append("Content-Type: text/plain; charset=").Append(_encoding.WebName).Append("\r\n\r\n");
            sb.Append(value).Append("\r\n");
            _parts.Add(_encoding.GetBytes(sb.ToString()));
        }

        /// <summary>
        /// 添加 JSON 字段（application/json）
        /// </summary>
        public void AddJson(string name, object data)
        {
            // The JSON text is encoded with the content encoding like any text field, and a null
            // result becomes an empty part body.
            string json = JsonHelper.ToJson<object>(data);
            if (json == null) json = string.Empty;
            var sb = new StringBuilder();
            sb.Append("--").Append(_boundary).Append("\r\n");
            sb.Append("Content-Disposition: form-data; name=\"").Append(name).Append("\"\r\n");
            sb.Append("Content-Type: application/json; charset=").Append(_encoding.WebName).Append("\r\n\r\n");
            sb.Append(json).Append("\r\n");
            _parts.Add(_encoding.GetBytes(sb.ToString()));
        }

        /// <summary>
        /// 添加文件字段
        /// </summary>
        public void AddFile(string name, string fileName, byte[] fileBytes, string contentType = "application/octet-stream")
        {
            // Missing inputs are normalised so the part is always well formed; even an empty file
            // still yields a header block and the trailing CRLF.
            if (fileBytes == null) fileBytes = new byte[0];
            if (name == null) name = string.Empty;
            if (fileName == null) fileName = "file";
            if (string.IsNullOrEmpty(contentType)) contentType = "application/octet-stream";

            var head = new StringBuilder();
            head.Append("--").Append(_boundary).Append("\r\n");
            head.Append("Content-Disposition: form-data; name=\"").Append(name).Append("\"; filename=\"").Append(fileName).Append("\"\r\n");
            head.Append("Content-Type: ").Append(contentType).Append("\r\n\r\n");
            byte[] headBytes = _encoding.GetBytes(head.ToString());
            byte[] tailBytes = _encoding.GetBytes("\r\n");

            // Only the header and the trailing CRLF go through the text encoding; the file bytes
            // are copied unchanged between them, so binary content is not altered.
            using (var ms = new MemoryStream())
            {
                ms.Write(headBytes, 0, headBytes.Length);
                ms.Write(fileBytes, 0, fileBytes.Length);
                ms.Write(tailBytes, 0, tailBytes.Length);
                _parts.Add(ms.ToArray());
            }
        }

        /// <summary>
        /// 获取预计算字节
        /// </summary>
        public byte[] GetBytes()
        {
            if (_precomputedBytes == null)
                throw new System.InvalidOperationException("未调用 Initialize() 方法初始化，无法获取字节数据");
            return _precomputedBytes;
        }

        private byte[] BuildBytes()
        {
            // With no parts added the body consists only of the closing delimiter
            // "--{boundary}--\r\n".
            using (var ms = new MemoryStream())
            {
                foreach (byte[] part in _parts)
                {
                    ms.Write(part, 0, part.Length);
                }
                // 结束边界
                byte[] end = _encoding.GetBytes("--" + _boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 将预计算的字节写入目标流
        /// </summary>
        public void WriteTo(System.IO.Stream target)
        {
            if (target == null)
                throw new System.ArgumentNullException("target");

            if (_precomputedBytes == null)
                throw new System.InvalidOperationException("未调用 Initialize() 方法初始化，无法写入内容");

            target.Write(_precomputedBytes, 0, _precomputedBytes.Length);
        }

        public void Initialize(Encoding encoding)
        {
            _precomputedBytes = BuildBytes();
        }
    }
}
