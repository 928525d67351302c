using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// What one HttpCommonRequest sends: the address, the body and the request headers.
    /// </summary>
    public abstract class RequestSetting
    {
        public string Method { get; set; } = "GET";

        public string ContentType { get; set; }

        public string UserAgent { get; set; }

        public bool KeepAlive { get; set; } = true;

        /// <summary>
        /// Milliseconds for the connection and for each read or write.
        /// </summary>
        public int Timeout { get; set; } = 30000;

        /// <summary>
        /// Whether the host is resolved through DnsHelper instead of the system resolver.
        /// </summary>
        public bool EnableCustomDns { get; set; }

        /// <summary>
        /// Client certificate sent with the request, when the server asks for one.
        /// </summary>
        public X509Certificate Certificate { get; set; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The body: a string is sent as it is, another object as JSON.
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// Settings for the JSON of the body (and of the reply, for callers that read it with
        /// them); Json.NET's defaults when null.
        /// </summary>
        public JsonSerializerSettings JsonSerializerSettings { get; set; }

        /// <summary>
        /// Runs once before the request is built (signing, compressing the body ...).
        /// </summary>
        public virtual void Initialize()
        {
        }

        public string GetContentString()
        {
            if (Content == null)
            {
                return string.Empty;
            }
            return Content as string ?? JsonConvert.SerializeObject(Content, JsonSerializerSettings);
        }

        /// <summary>
        /// The body bytes; false when there is no body to send.
        /// </summary>
        public virtual bool GetContent(out byte[] buffer)
        {
            string content = GetContentString();
            buffer = Encoding.UTF8.GetBytes(content);
            return buffer.Length > 0;
        }

        public abstract Uri GetUri();
    }
}
