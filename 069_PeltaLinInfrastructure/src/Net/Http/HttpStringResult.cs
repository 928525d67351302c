using System;
using System.Text;
using System.IO;

using Newtonsoft.Json;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// 获取结果 <see cref="System.String"/> 的请求结果
    /// </summary>
    public class HttpStringResult : HttpResult,IHttpStringResult
    {
        /// <summary>
        /// 获取响应的字符数据
        /// </summary>
        public string RawText { get; private set; }

        /// <summary>
        /// 文本编码
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// 以指定的编码读取响应流文本
        /// </summary>
        /// <param name="stream">响应的流</param>
        public void ReadFromStream(Stream stream)
        {
            // With no Encoding set, StreamReader uses its default UTF-8 with byte-order-mark
            // detection.
            Encoding encoding = this.Encoding;
            // Disposing the reader also closes the response stream, so the stream cannot be read
            // again afterwards.
            using (var sr = encoding == null ? new StreamReader(stream) : new StreamReader(stream, encoding))
            {
                RawText = sr.ReadToEnd();
            }
        }
      
    }
}
