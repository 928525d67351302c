/*
 * HTTP request type for the client-to-server calls; it replaces the base class's certificate
 * check.
 */
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin
{
    /// <summary>
    /// 收银台客户端到服务端请求
    /// </summary>
    class StoreApiHttpRequest : HttpCommonRequest
    {
        public StoreApiHttpRequest(RequestSetting setting) : base(setting)
        { 

        }

        protected override bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Any SSL policy error, such as a name mismatch or an untrusted chain, rejects the
            // certificate.
            if (error == System.Net.Security.SslPolicyErrors.None)
                return true;
            return false;
        }
    }
}
