/*
 * Request and result shapes for getting temporary Tencent Cloud face-recognition credentials, plus
 * helpers on the credential itself. IsUsable checks that token, secret id and secret key are
 * present and that expiry is far enough ahead. The Get methods fall back to a default endpoint,
 * version and service when the server leaves them empty. NormalizeEndpoint reduces any endpoint
 * text to a bare host name.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class TencentCloudFaceTemporaryCredentialRequest : BaseApiModel
    {
        public const string DefaultPolicyMode = "all";

        /// <summary>
        /// Sets PolicyMode so a request sends "all" unless the caller changes it.
        /// </summary>
        public TencentCloudFaceTemporaryCredentialRequest()
        {
            PolicyMode = DefaultPolicyMode;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("durationSeconds")]
        public int DurationSeconds { get; set; }

        /// <summary>
        /// 临时密钥权限模式：all 为 iai:*，min 为无权限。
        /// </summary>
        [JsonProperty("policyMode")]
        public string PolicyMode { get; set; }
    }

    public class TencentCloudFaceTemporaryCredentialResult : ApiResult<TencentCloudFaceTemporaryCredential>
    {
    }

    /// <summary>
    /// 腾讯云人脸识别临时密钥。
    /// OCR预览识别固定使用该临时密钥里的服务端配置，前端不能传Endpoint/Region。
    /// </summary>
    public class TencentCloudFaceTemporaryCredential
    {
        public const string DefaultEndpoint = "iai.tencentcloudapi.com";

        public const string DefaultVersion = "2018-03-01";

        public const string DefaultService = "iai";

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("tmpSecretId")]
        public string TmpSecretId { get; set; }

        [JsonProperty("tmpSecretKey")]
        public string TmpSecretKey { get; set; }

        [JsonProperty("expiration")]
        public DateTime? Expiration { get; set; }

        /// <summary>
        /// IsUsable reads ExpiredTime in the same units as nowUnixSeconds, and does not read
        /// Expiration.
        /// </summary>
        [JsonProperty("expiredTime")]
        public long ExpiredTime { get; set; }

        [JsonProperty("endpoint")]
        public string Endpoint { get; set; }

        [JsonProperty("service")]
        public string Service { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        public bool IsUsable(long nowUnixSeconds, int refreshAheadSeconds)
        {
            if (string.IsNullOrEmpty(Token) || string.IsNullOrEmpty(TmpSecretId)
                || string.IsNullOrEmpty(TmpSecretKey))
            {
                return false;
            }

            // The check is strict. With ExpiredTime 1000, now 900 and refreshAheadSeconds 100, the
            // remaining 100 is not greater than 100, so the credential counts as unusable.
            return ExpiredTime - nowUnixSeconds > refreshAheadSeconds;
        }

        public string GetEndpoint()
        {
            return NormalizeEndpoint(Endpoint);
        }

        public string GetVersion()
        {
            return string.IsNullOrEmpty(Version) ? DefaultVersion : Version;
        }

        public string GetService()
        {
            if (!string.IsNullOrEmpty(Service))
            {
                return Service;
            }

            // Derives the service from the first host label, so a host a.b gives a. A host with no
            // dot, or one that starts with a dot, falls back to DefaultService.
            var endpoint = GetEndpoint();
            var dotIndex = endpoint.IndexOf('.');
            return dotIndex > 0 ? endpoint.Substring(0, dotIndex) : DefaultService;
        }

        public string GetRegion()
        {
            // Region is never defaulted; null becomes an empty string.
            return Region ?? string.Empty;
        }

        public static string NormalizeEndpoint(string endpoint)
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                return DefaultEndpoint;
            }

            Uri uri;
            // An absolute URI is reduced to its Host, which drops scheme, port and path. Other
            // text is cut at its first slash, so a.b/path gives a.b. Text that starts with a slash
            // is returned unchanged.
            if (Uri.TryCreate(endpoint, UriKind.Absolute, out uri))
            {
                return string.IsNullOrEmpty(uri.Host) ? DefaultEndpoint : uri.Host;
            }

            // Tencent signing and CVM metadata both match the API Host without path.
            var slashIndex = endpoint.IndexOf('/');
            return slashIndex > 0 ? endpoint.Substring(0, slashIndex) : endpoint;
        }
    }
}
