/*
 * Describes an HTTP request for electronic price tag devices as a URL, a body string and an
 * encoding, which the RequestSetting overrides turn into a Uri and body bytes. The generic
 * subclass serializes a request model to JSON and marks the request as a JSON POST.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Net.Http;
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    public class HttpRequestSetting : RequestSetting
    {
        public HttpRequestSetting(string url, string content, Encoding encoding)
        {
            Url = url;
            Content = content;
            Encoding = encoding;

        }

        public string Url { get; set; }

        public string Content { get; set; }

        public Encoding Encoding { get; set; }

        /// <summary>
        /// Returns false with an empty array when Content is null or empty, so the caller can send
        /// no body; otherwise the bytes are UTF-8.
        /// </summary>
        public override bool GetContent(out byte[] buffer)
        {
            if (string.IsNullOrEmpty(Content))
            {
                buffer = new byte[0];
                return false;
            }

            buffer = Encoding.UTF8.GetBytes(Content);
            return true;
        }

        /// <summary>
        /// The Uri constructor throws when Url is null or not an absolute URI.
        /// </summary>
        public override Uri GetUri()
        {
            return new Uri(Url);
        }
    }

    public class HttpRequestSetting<TRequestModel> : HttpRequestSetting
    {
        public HttpRequestSetting(string url, TRequestModel content, Encoding encoding)
           : base(url, JsonHelper.ToJson(content), encoding)
        {
            this.Method = "POST";
            this.ContentType = "application/json; charset=utf-8";
        }
    }
}
