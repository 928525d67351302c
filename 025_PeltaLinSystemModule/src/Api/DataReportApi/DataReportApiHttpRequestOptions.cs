/*
 * Prepares signed POST requests for the data report API, with one object supplying headers, target
 * URI and request signature. Build picks a host from area domains dispatched by
 * IAreaDomainServices, caches that list on the instance, and falls back to SchemeAndHost plus
 * Path. DoSignature writes account, device and a cached millisecond timestamp into headers, then
 * hashes them with the body and a stored token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Security;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.SystemModule.Api.DataReportApi
{
    class DataReportApiHttpRequestOptions : HttpRequestOptions, IHttpUriBuilder, IHttpExceptionHandler, IHttpResultHandler, IHttpSignature
    {
        protected const string ACCEPTENCODING = "gzip,deflate";

        public DataReportApiHttpRequestOptions()
        {
            this.Method = "POST";

            this.UserAgent = PosClientContext.ApplicationFullVersion;
            this.Headers.Add("accept-encoding", ACCEPTENCODING);
            this.Headers.Add("Version", PosClientContext.ApplicationVersion);
            this.Headers.Add("BuildNum", new Version(PosClientContext.ApplicationVersion).Revision.ToString());

            this.KeepAlive = true;

            // With dispatch on, Build tries area domains first; setting this to false sends every
            // request to SchemeAndHost.
            EnableDispatchAreaDomain = true;
        }

        public bool EnableDispatchAreaDomain { get; set; }

        /// <summary>
        /// Fallback dispatch key, used only when dispatching by Path returns no list.
        /// </summary>
        public string AreaDomainContextPath { get; set; }

        private string timeStamp;
        /// <summary>
        /// Unix epoch milliseconds, computed on first read and then cached, so the time-stamp
        /// header and the signature carry the same value, and later signings of this instance reuse
        /// it.
        /// </summary>
        private string TimeStamp
        {
            get
            {
                if (string.IsNullOrEmpty(timeStamp))
                {
                    timeStamp = ((long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString();
                }
                return timeStamp;
            }
        }

        private Uri CreateDefaultHostUri(HttpRequestOptions options)
        {
            UriBuilder f = new UriBuilder(this.SchemeAndHost);
            f.Path = this.Path;
            return f.Uri;
        }

        private List<Uri> areaDomains;
        /// <summary>
        /// Starts at -1 so the first Build call always fetches the domain list.
        /// </summary>
        private int domainIdx = -1;
        public Uri Build(HttpRequestOptions options)
        {
            if (EnableDispatchAreaDomain)
            {
                // Fetch when nothing is cached yet or the index has run past the end of the list;
                // the index then resets to 0.
                if (areaDomains == null || domainIdx < 0 || (domainIdx != 0 && domainIdx >= areaDomains.Count))
                {
                    var srv = ObjectsContainer.GetObject<IAreaDomainServices>();
                    areaDomains = srv.DispatchAreaDomains(this.Path);
                    domainIdx = 0;
                }


                // After the block above the index is 0, so this only fires when dispatching by
                // Path gave a null list.
                if (areaDomains == null || domainIdx < 0 || (domainIdx != 0 && domainIdx >= areaDomains.Count))
                {
                    var srv = ObjectsContainer.GetObject<IAreaDomainServices>();
                    areaDomains = srv.DispatchAreaDomains(AreaDomainContextPath);
                    domainIdx = 0;
                }

                // An empty list fails 0 < 0 and falls through to the default host; a list [a, b]
                // gives a's scheme and host joined with this Path.
                if (areaDomains != null && domainIdx < areaDomains.Count)
                {
                    var d = areaDomains[domainIdx];
                    UriBuilder f = new UriBuilder(d);
                    f.Path = this.Path;
                    return f.Uri;
                }
            }
            return CreateDefaultHostUri(options);
        }

        public void HandleResult(IHttpResult result, HttpRequestOptions options)
        {
        }

        public void OnException(HttpRequestOptions options, IHttpResult result)
        {
        }

        public void DoSignature(HttpRequestOptions options)
        {
            this.Headers["account"] = SecurityContext.Account.Account;
            this.Headers["deviceNumber"] = PosClientContext.DeviceId;
            this.Headers["time-stamp"] = TimeStamp;

            var tok = GetToken();

            // The hash covers the body bytes, or an empty array when Content is null, then
            // account, device id, time stamp and token in that order.
            this.Headers["data-token-signature-v2"] = CombinedMD5Calculator.ComputeMD5(this.Content?.GetBytes()??new byte[0],
                                                                                    SecurityContext.Account.Account,
                                                                                    PosClientContext.DeviceId,
                                                                                    TimeStamp,
                                                                                    tok);
        }

        //获取token
        public string GetToken()
        {
            ISystemSettingRepository reporitory = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Yields string.Empty when no token has been stored.
            return reporitory.GetValue(SystemSettingKey.DataReportApiToken, string.Empty);
        }
    }
}
