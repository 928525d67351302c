/*
 * Signs outgoing store API requests with an HMAC-SHA256 header. DoSignature joins the HTTP method,
 * the time-stamp header, the lower-cased URI path and the body text. ComputeHash hashes that text
 * keyed by the upper-cased secret, and DoSignature writes clientId:base64hash into the
 * Authentication header. RequestErrorHandler returns false for every result.
 */
using Newtonsoft.Json.Linq;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Repositories;
using System;
using System.Text;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;
using log4net;
using System.Security.Cryptography;
using PeltaLin.Domain.Events;

namespace PeltaLin.Domain.Services.Implementations
{
    public class InternalHostApiSignature : IApiSignature, IApiResultErrorHanlder
    {
        private string clientId = "YOUR_CLIENT_ID";

        private string apiSecretKey = "YOUR_API_SECRET_KEY";


        public void DoSignature(StoreApiRequestSettings requestSetting)
        {
            string requestStr = requestSetting.GetContentString();
            // The time-stamp header must be set before this call because its value is part of the
            // signed text.
            string timestamp = requestSetting.Headers["time-stamp"];

            string content = requestSetting.Method + timestamp + requestSetting.ApiUri.AbsolutePath.ToLower() + requestStr;
            string hashStr = ComputeHash(this.apiSecretKey, content);

            requestSetting.Headers["Authentication"] = this.clientId + ":" + hashStr;
        }

        private static string ComputeHash(string apiSecretKey, string message)
        {
            // The key is the UTF-8 bytes of the upper-cased secret, so secrets that differ only in
            // letter case produce the same signature.
            byte[] bytes = Encoding.UTF8.GetBytes(apiSecretKey.ToUpper());
            String ret = "";

            using (var hmac = new HMACSHA256(bytes))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));

                ret = Convert.ToBase64String(hash);
            }

            return ret;
        }

        public bool RequestErrorHandler(ApiResult apiResult, RequestSetting requestSetting)
        {
            return false;
        }
    }

}
