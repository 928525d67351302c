/*
 * An HTTP request for the store API that reuses the common request logic and changes only how the
 * server's TLS certificate is judged.
 */
using System;
using PeltaLin.Infrastructure.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// http请求
    /// </summary>
    public class StoreApiHttpRequest : HttpCommonRequest
    {
        public StoreApiHttpRequest(RequestSetting setting)
            : base(setting)
        {
        }

        protected override bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            // The as-cast gives null when the settings are a plain RequestSetting, and then only a
            // certificate with no policy errors is accepted. Checks are skipped only when
            // StoreApiRequestSettings has VerifySSL set to false.
            StoreApiRequestSettings apiSetting = Setting as StoreApiRequestSettings;
            //verify the ssl policy errors
            if (error == SslPolicyErrors.None || (apiSetting != null && !apiSetting.VerifySSL))
            {
                return true;
            } 
            else
            {
                return false;
            }
        }
    }
}
