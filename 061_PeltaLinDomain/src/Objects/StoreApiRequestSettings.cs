/*
 * Builds one POST request to the store API. The constructors fix the method, the content type and
 * a set of identifying headers. Initialize signs the request and turns the content into the byte
 * buffer that GetContent hands out, and GetUri supplies the target address. When a call fails,
 * ProcessError offers the result to the registered handlers in order. NextAreaDomains can move the
 * request to each fallback host that the area domain service returns for the same path. Initialize
 * must run before GetContent, since the buffer is empty until then.
 */
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Net.Http;
using System.Collections.Generic;
using System;
using System.Text;
using System.Web;

namespace PeltaLin.Domain.Objects
{
    // 接口请求设置
    public class StoreApiRequestSettings : RequestSetting
    {
        protected const string APIKEY = "YOUR_API_KEY";
        protected const string ACCEPTENCODING = "gzip,deflate";
        //最大重试次数
        public int RetryTimes { get; set; } = 2;

        private IApiSignature apiSignature;   //接口签名
        private string timeStamp;               //时间戳
        private readonly List<IApiResultErrorHanlder> apiResultErrorHanlders = new List<IApiResultErrorHanlder>();

        private List<Uri> areaDomains;
        private int domainIdx = -1;

        public StoreApiRequestSettings(string url, object content, int gzipLimitSize = 5120, IApiSignature apiSignature = null, string requestId = null)
        {
            this.apiSignature = apiSignature;
            this.GZipLimitSize = gzipLimitSize;
            this.ApiUrl = url;
            this.Content = content;

            this.Method = "POST";
            this.UserAgent = PosClientContext.ApplicationFullVersion;
            this.ContentType = "application/json; charset=utf-8";

            Headers.Add("apiKey", APIKEY);
            Headers.Add("accept-encoding", ACCEPTENCODING);

            if (SecurityContext.Account != null)
            {
                Headers.Add("account", SecurityContext.Account.Account);
            }
            // The timestamp is computed on first read and kept, so it stays fixed for the lifetime
            // of this instance.
            Headers.Add("time-stamp", TimeStamp);
            // Without a caller id, a new GUID in "N" form is used: 32 hex digits without hyphens.
            Headers.Add("RequestId", string.IsNullOrEmpty(requestId) ? Guid.NewGuid().ToString("N") : requestId);

            Headers.Add("deviceNumber", PosClientContext.DeviceId);

            string oldDeviceId = PosClientContext.OldDeviceId;
            if (!string.IsNullOrEmpty(oldDeviceId) && PosClientContext.DeviceId != oldDeviceId)
                Headers.Add("oldDeviceNumber", PosClientContext.OldDeviceId);

            // Name, serial and client info are URL-encoded so that non-ASCII text can travel in
            // header values.
            Headers.Add("clientDeviceName", HttpUtility.UrlEncode(PosClientContext.DeviceName, System.Text.Encoding.UTF8));
            Headers.Add("clientDeviceSN", HttpUtility.UrlEncode(PosClientContext.DeviceSN, System.Text.Encoding.UTF8));
            Headers.Add("clientVersion", HttpUtility.UrlEncode(ClientInfo.GetClientInfo().ToString()));
            Headers.Add("traceId", CallStackContext.current?.GetTraceIdWithInit());

            // Throws if the assembled URL is not an absolute URI, so bad host or path input fails
            // at construction.
            this.ApiUri = new Uri(ApiUrl);
            this.KeepAlive = true;
        }

        public StoreApiRequestSettings(string host, string apiPath, string content, int gzipLimitSize = 5120, IApiSignature apiSignature = null, string requestId = null)
            : this($"{host.TrimEnd('/')}/{apiPath.TrimStart('/')}", content, gzipLimitSize, apiSignature, requestId)
        {

        }
        public StoreApiRequestSettings(string host, string apiPath, MsMultiPartFormData content, int gzipLimitSize = 5120, IApiSignature apiSignature = null, string requestId = null)
            : this($"{host.TrimEnd('/')}/{apiPath.TrimStart('/')}", content, gzipLimitSize, apiSignature, requestId)
        {
            // Replaces the JSON content type set by the chained constructor and adds the form's
            // boundary.
            ContentType = $"multipart/form-data; boundary={content.Boundary}";
        }

        internal Uri ApiUri { get; set; }
        internal string ApiUrl { get; private set; }

        public int GZipLimitSize { get; set; }
        public bool VerifySSL { get; set; }
        internal bool UseCustomDNS { get => EnableCustomDns; set => EnableCustomDns = value; }

        private string TimeStamp
        {
            get
            {
                if (string.IsNullOrEmpty(timeStamp))
                {
                    // Milliseconds since the Unix epoch in UTC, truncated; for example, 1.5
                    // seconds after the epoch gives "1500".
                    timeStamp = ((long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString();
                }
                return timeStamp;
            }
        }

        internal void AddErrorHanlders(IApiResultErrorHanlder apiResultErrorHanlder)
        {
            // A handler already in the list, by equality, is not added again, so it runs at most
            // once per error.
            if (!apiResultErrorHanlders.Contains(apiResultErrorHanlder))
                apiResultErrorHanlders.Add(apiResultErrorHanlder);
        }

        internal bool ProcessError(ApiResult apiResult)
        {
            if (apiResult == null) return false;
            // Handlers run in insertion order, and the first one that returns true stops the loop.
            // A null result, or one that no handler claims, returns false.
            foreach (IApiResultErrorHanlder item in this.apiResultErrorHanlders)
            {
                bool result = item.RequestErrorHandler(apiResult, this);
                if (result) return true;
            }
            return false;
        }
        byte[] contentBuffers = new byte[0];
        public override bool GetContent(out byte[] buffer)
        {
            if (contentBuffers == null)
            {
                buffer = new byte[0];
            }
            buffer = contentBuffers;
            return true;
        }

        public bool DisableDispatchAreaDomains { get; set; }

        public bool NextAreaDomains()
        {
            if (DisableDispatchAreaDomains) return false;

            var apiPath = ApiUri.AbsolutePath;
            // The domain list is fetched once per instance for the request's path and reused by
            // later calls.
            if (areaDomains == null)
            {
                var areaDomainServices = ObjectsContainer.GetObject<IAreaDomainServices>(); // 实例化region domain services
                areaDomains = areaDomainServices.DispatchAreaDomains(apiPath);
            }

            // domainIdx starts at -1, so with two domains the calls use index 0, then index 1,
            // then return false. Only the path is kept; the scheme, host and port come from the
            // domain entry.
            if (areaDomains != null && areaDomains.Count > domainIdx + 1)
            {
                domainIdx++;
                var builder = new UriBuilder(areaDomains[domainIdx]);
                builder.Path = apiPath;
                ApiUri = builder.Uri;
                return true;
            }
            return false;
        }

        public override void Initialize()
        {
            //签名
            apiSignature?.DoSignature(this);
            // Signing happens before the body bytes are built. Multipart bodies are never gzipped.
            if (Content is MsMultiPartFormData formData)
            {
                contentBuffers = formData.GetFormData().ToArray();
            }
            else
            {
                var content = GetContentString();
                if (!string.IsNullOrEmpty(content))
                {
                    contentBuffers = Encoding.UTF8.GetBytes(content);
                }
                else
                {
                    contentBuffers = new byte[0];
                }
                //gzip压缩
                if ((contentBuffers?.Length ?? 0) > GZipLimitSize)
                {
                    contentBuffers = GZipHelper.Compress(contentBuffers);   //有时会压缩失败
                    Headers["content-encoding"] = "gzip";
                }
            }
        }
        public override Uri GetUri()
        {
            Uri uri = ApiUri;
            if (UseCustomDNS)
            {
                // If the host cannot be registered with the custom resolver, custom DNS is
                // switched off for this instance, so later calls skip the attempt.
                if (!DnsHelper.Instance().AddHostResolve(uri.Host))
                {
                    UseCustomDNS = false;
                }
            }
            return uri;
        }
    }
}
