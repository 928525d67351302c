/*
 * Prepares one JSON POST to a store API for the base request class. The constructors set the
 * target URL, body text, signing key and fixed headers. Initialize then signs the body, encodes it
 * as UTF-8 and gzips it when it is large. GetContent passes those prepared bytes on, so it returns
 * an empty buffer until Initialize has run. GetUri gives the final address, with the host
 * optionally replaced by a resolved IP. NextAreaDomains lets a caller retry the same path on other
 * domains.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using System.Web.Security;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin
{
    internal class StoreApiRequestSettings : RequestSetting
    {
        #region 鏅€氬父閲?
        protected const string APIKEY = "YOUR_API_KEY";
        protected const string ACCEPTENCODING = "gzip,deflate";
        #endregion

        #region 杩愯鍙傛暟
        /// <summary>
        /// 閲嶈瘯娆℃暟
        /// </summary>
        public int RetryTimes { get; set; } = 2;
        /// <summary>
        /// Current target; NextAreaDomains replaces it with the same path on the next domain.
        /// </summary>
        internal Uri ApiUri { get; set; }
        internal string SignatureKey { get; private set; }
        /// <summary>
        /// -1 means no dispatched domain has been chosen yet, so the first successful
        /// NextAreaDomains selects index 0.
        /// </summary>
        private int domainIdx = -1;

        #region 灞炴€?

        internal string ApiUrl { get; private set; }
        public string Content { get; set; }
        /// <summary>
        /// GZIP 鍘嬬缉闄愬埗澶у皬 (bytes)
        /// </summary>
        public int GZipLimitSize { get; set; }
        /// <summary>
        /// 楠岃瘉 SSL
        /// </summary>
        public bool VerifySSL { get; set; }


        /// <summary>
        /// 鑾峰彇/璁剧疆绛惧悕
        /// </summary>
        internal string Token
        {
            get { return token; }
            // Clearing the flag makes the next Initialize run again, so the signature is rebuilt
            // with the new token.
            set { token = value; isInitialized = false; }
        }
        /// <summary>
        /// 鏄惁浣跨敤鑷畾涔?DNS
        /// </summary>
        internal bool UseCustomDNS { get; set; }

        /// <summary>
        /// 浣跨敤鏃х増缃戠粶绛惧悕绠楁硶
        /// </summary>
        public bool UseOldDataSignature { get; set; }
        private string timeStamp;
        /// <summary>
        /// 鏃堕棿鎴? 娑堟伅 ID锛湪妯″潡鍐呮洿鏂帮紙)
        /// </summary>
        private string TimeStamp
        {
            get
            {
                if (string.IsNullOrEmpty(timeStamp))
                {
                    // Milliseconds since the Unix epoch, computed on first read and cached: 1.5 s
                    // after the epoch gives "1500". The cache keeps the time-stamp header and the
                    // token signature on the same value.
                    timeStamp = ((long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString();
                }
                return timeStamp;
            }
        }
        #endregion

        #endregion

        #region 绉佹湁鍙橀噺
        private string token;
        /// <summary>
        /// Null until the first NextAreaDomains call fetches the list.
        /// </summary>
        private List<Uri> areaDomains;
        private bool useDataTokenSignature = false;
        private bool isInitialized = false;
        /// <summary>
        /// Empty until Initialize fills it, so GetContent sends no body before then.
        /// </summary>
        private byte[] contentBuffers = new byte[0];
        #endregion

        #region 鏋勯€犲嚱鏁?

        /// <summary>
        /// 閰嶇疆 API 浣跨敤鐨勫嚱鏁板強鍙傛暟
        /// </summary>
        /// <param name="url">API 鍚嶇О[渚嬪锛欽nit]</param>
        public StoreApiRequestSettings(string url, string content, string signatureKey,string clientVersion, int gzipLimitSize = (5 * 1024), bool useDataTokenSignature = true)
        {
            ApiUrl = url;
            Content = content;
            SignatureKey = signatureKey;

            // Every request from these settings is a POST with a UTF-8 JSON body.
            Method = WebRequestMethods.Http.Post;
            UserAgent = ClientEnvironment.Current.UserAgent;
            ContentType = "application/json; charset=utf-8";
            Headers.Add("apiKey", APIKEY);
            Headers.Add("accept-encoding", ACCEPTENCODING);
            // Reading TimeStamp here fixes the cached value that Initialize later hashes into
            // data-token-signature.
            Headers.Add("time-stamp", TimeStamp);
            Headers.Add("RequestId", Guid.NewGuid().ToString("N"));
            Headers.Add("deviceNumber", ClientEnvironment.Current.DeviceId);
            // URL-encoding keeps non-ASCII device names within what a header value can hold.
            Headers.Add("clientDeviceName", HttpUtility.UrlEncode(ClientEnvironment.Current.DeviceName, System.Text.Encoding.UTF8));
            if (!string.IsNullOrEmpty(clientVersion))
                Headers.Add("clientVersion", clientVersion);

            GZipLimitSize = gzipLimitSize;

            // Throws if the combined URL is not a valid absolute URI.
            ApiUri = new Uri(this.ApiUrl);
            this.useDataTokenSignature = useDataTokenSignature;
        }

        /// <summary>
        /// 閰嶇疆 API 浣跨敤鐨勫嚱鏁板強鍙傛暟
        /// </summary>
        /// <param name="host">涓绘満鍦板潃</param>
        public StoreApiRequestSettings(string host, string apiPath, string content, string signatureKey, string clientVersion, int gzipLimitSize = (5 * 1024), bool useDataTokenSignature = true)
            : this(string.Format("{0}/{1}", host.TrimEnd('/'), apiPath.TrimStart('/')), content, signatureKey, clientVersion, gzipLimitSize, useDataTokenSignature)
        {

        }
        /// <summary>
        /// Serializes data to JSON and uses its Password as the signing key. Null data gives a null
        /// body and an empty key, so Initialize sends an empty body with no signature.
        /// </summary>
        public StoreApiRequestSettings(string host, string apiPath, BaseApiModel data, string clientVersion, int gzipLimitSize = (5 * 1024), bool useDataTokenSignature = true)
            : this(host, apiPath, data == null ? null : JsonHelper.ToJson(data), data?.Password??"", clientVersion, gzipLimitSize, useDataTokenSignature)
        {

        }
        #endregion

        #region 鍏蜂綋鏂规硶
        #region 鍙互閲嶅啓鐨勬柟娉?
        /// <summary>
        /// Always reports success and returns whatever Initialize prepared.
        /// </summary>
        public override bool GetContent(out byte[] buffer)
        {
            if (contentBuffers == null)
            {
                buffer = new byte[0];
            }
            buffer = contentBuffers;
            return true;
        }
        #endregion

        #region Core
        /// <summary>
        /// 绂佺敤鑷姩鍒嗛厤閫昏緫
        /// </summary>
        public bool DisableDispatchAreaDomains { get; set; }
        public string Account { get; internal set; }
        public string ClientVersion { get; internal set; }

        /// <summary>
        /// 浜ゆ崲鍒颁笅涓€涓煙鍚嶅垪琛?
        /// </summary>
        /// <returns>濡傛灉娌℃湁鏇村鍙涓伂锛屽垯杩斿洖false灏辨槸娌℃湁鏇村鐨勪簡</returns>
        public bool NextAreaDomains()
        {
            // When dispatch is disabled, no alternate domain is ever tried.
            if (this.DisableDispatchAreaDomains)
                return false;

            // Only the path is carried to each domain. The domain supplies the scheme, host and
            // port.
            string apiPath = ApiUri.AbsolutePath;
            // The domain list is fetched once per settings object and reused on later calls.
            if (areaDomains == null)
            {
                var area = new AreaDomainServices();
                areaDomains = area.DispatchAreaDomains(apiPath);
            }
            // With two domains, successive calls return true, true, then false, because domainIdx
            // moves from -1 to 0 to 1.
            if ((areaDomains != null) && areaDomains.Count > (domainIdx + 1))
            {
                domainIdx++;

                UriBuilder url = new UriBuilder(areaDomains[domainIdx]);
                url.Path = apiPath;
                ApiUri = url.Uri;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 瀹屾垚杩炴帴鍓嶇殑鍒濆鍖栦罗媯板伐浣滐紙濡傦細鍔犲瘑銆佸垵濮嬪寲褰撳墠 Uri 绛夛級
        /// </summary>
        public override void Initialize()
        {
            if (isInitialized)
                return;
            // An empty body produces an empty buffer and no signature header.
            if (!string.IsNullOrEmpty(Content))
            {
                // With a token and token signing enabled, the header is the MD5 of content + time
                // stamp + token. Otherwise it is the MD5 of signing key + content under
                // data-signature. The hash is returned as hex text.
                if (!string.IsNullOrEmpty(Token) && useDataTokenSignature)
                {
                    string token = FormsAuthentication.HashPasswordForStoringInConfigFile(Content + TimeStamp + Token, "MD5");
                    if (!string.IsNullOrEmpty(token))
                    {
                        Headers["data-token-signature"] = token;
                    }

                }
                else
                {
                    string token = FormsAuthentication.HashPasswordForStoringInConfigFile(SignatureKey + Content, "MD5");
                    if (!string.IsNullOrEmpty(token))
                    {
                        Headers["data-signature"] = token;
                    }
                    contentBuffers = System.Text.Encoding.UTF8.GetBytes(Content);
                }

                // The body is encoded as UTF-8 in either branch, after signing, so the signature
                // covers the uncompressed text.
                contentBuffers = System.Text.Encoding.UTF8.GetBytes(Content);
            }
            else
            {
                contentBuffers = new byte[0];
            }
            // Compression happens only above the limit: with the default 5 * 1024 = 5120, a
            // 5120-byte body is sent as is and a 5121-byte body is gzipped.
            if ((contentBuffers?.Length ?? 0) > GZipLimitSize)
            {
                contentBuffers = GZipHelper.Compress(contentBuffers);
                Headers["content-encoding"] = "gzip";
            }
        }
        /// <summary>
        /// 鑾峰彇 Url
        /// </summary>
        /// <returns>Uri</returns>
        public override Uri GetUri()
        {
            Uri url = ApiUri;
            // Custom DNS replaces the host name with an IP looked up for it. The scheme, port and
            // path stay the same.
            if (UseCustomDNS)
            {
                string nIP = DnsHelper.DnsLookup(url.Host);
                if (string.IsNullOrEmpty(nIP))
                {
                    // A failed lookup uses the original host this time and turns custom DNS off
                    // for later calls on this object.
                    UseCustomDNS = false;
                }
                else
                {
                    var d = new UriBuilder(url);
                    d.Host = nIP.ToString();
                    url = d.Uri;
                }
            }

            return url;
        }
        #endregion
        #endregion
    }
}
