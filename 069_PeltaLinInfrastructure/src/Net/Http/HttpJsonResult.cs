/*
 * Decodes the whole response body as text with the chosen Encoding, keeps that text in RawText,
 * and deserializes it into Data through JsonHelper with the optional Json.NET settings; Read
 * returns Data as an object.
 */
using System.IO;
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Net.Http.Interfaces;
using System.Text;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// API响应结果类（统一使用泛型版本）
    /// </summary>
    public class HttpJsonResult<T> : HttpResult, IHttpStringResult, IHttpResult, IHttpResponseHeaders, IHttpJsonResult
    {
        public HttpJsonResult()
        {
            //默认支持UTF8，一部分API只支持 UTF-8
            Encoding = Encoding.UTF8;
        }

        /// <summary>
        /// 返回的数据对象
        /// </summary>
        public T Data { get; private set; }

        /// <summary>
        /// JSON 序列化设置
        /// </summary>
        public JsonSerializerSettings Settings { get; set; }

        public Encoding Encoding { get; set; }

        /// <summary>
        /// 原始响应文本（按 Encoding 解码的结果）
        /// </summary>
        public string RawText { get; private set; }

        public object Read()
        {
            return Data;
        }

        public void ReadFromStream(Stream stream)
        {
            var encoding = this.Encoding;
            // Disposing the reader at the end of the using block also closes the response stream
            // that was passed in.
            using (var stream_reader = new StreamReader(stream, encoding))
            {
                var text = stream_reader.ReadToEnd();
                // RawText is stored before deserialization, so the raw text is still available
                // when parsing throws.
                this.RawText = text;

                //解析JSON格式的string
                Data = JsonHelper.ToObject<T>(text, Settings);
            }
        }
    }
}
