using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// One HTTP request built from a RequestSetting; the response is read once and kept.
    /// </summary>
    public class HttpCommonRequest : IDisposable
    {
        private readonly HttpWebRequest request;
        private HttpWebResponse response;
        private string textResult;

        public HttpCommonRequest(RequestSetting setting)
        {
            Setting = setting;
            setting.Initialize();
            request = (HttpWebRequest)WebRequest.Create(setting.GetUri());
            request.Method = setting.Method;
            request.Timeout = request.ReadWriteTimeout = setting.Timeout;
            request.KeepAlive = setting.KeepAlive;
            request.UserAgent = setting.UserAgent;
            request.ContentType = setting.ContentType;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.ServerCertificateValidationCallback = RemoteCertificateValidate;
            if (setting.Certificate != null)
            {
                request.ClientCertificates.Add(setting.Certificate);
            }
            SetHeaders(setting.Headers);
        }

        public RequestSetting Setting { get; }

        /// <summary>
        /// Accepts the server certificate only when it has no policy errors.
        /// </summary>
        protected virtual bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }

        public void SetHeaders(Dictionary<string, string> headers)
        {
            foreach (var item in headers)
            {
                request.Headers.Set(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Aborts the request; a call waiting for the response then throws a WebException.
        /// </summary>
        public void CancelRequest()
        {
            request.Abort();
        }

        /// <summary>
        /// Sends the body (none for GET; an empty one when GetContent gives none) and returns the
        /// response; as with HttpWebRequest, an HTTP error status (4xx/5xx) throws a WebException
        /// with the status ProtocolError.
        /// </summary>
        public HttpWebResponse GetResponse()
        {
            if (response != null)
            {
                return response;
            }
            if (!string.Equals(request.Method, "GET", StringComparison.OrdinalIgnoreCase))
            {
                if (!Setting.GetContent(out byte[] buffer) || buffer == null)
                {
                    buffer = new byte[0];
                }
                request.ContentLength = buffer.Length;
                if (buffer.Length > 0)
                {
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(buffer, 0, buffer.Length);
                    }
                }
            }
            response = (HttpWebResponse)request.GetResponse();
            return response;
        }

        /// <summary>
        /// The response body as text, in the response's charset (UTF-8 when it names none).
        /// </summary>
        public string GetTextResult()
        {
            if (textResult == null)
            {
                HttpWebResponse res = GetResponse();
                Encoding encoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(res.CharacterSet))
                {
                    try
                    {
                        encoding = Encoding.GetEncoding(res.CharacterSet);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                using (var reader = new StreamReader(res.GetResponseStream(), encoding))
                {
                    textResult = reader.ReadToEnd();
                }
            }
            return textResult;
        }

        public T GetResultWithJson<T>()
        {
            return JsonConvert.DeserializeObject<T>(GetTextResult());
        }

        public void Dispose()
        {
            response?.Close();
        }
    }
}
