using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Security;

namespace PeltaLin.SystemModule.Api
{
    /// <summary>
    /// Options of one request to the store back end (PeltaLinApiPlatformFactory): the host comes from
    /// the area-domain dispatch handler (explicit host, area domains of the path, default host of the
    /// context path), a network failure moves that handler to the next domain, and the request is
    /// signed like the data-report API (account, device, time stamp and their MD5 with the body).
    /// </summary>
    class PeltaLinApiHttpRequestOptions : HttpRequestOptions, IHttpUriBuilder, IHttpExceptionHandler, IHttpResultHandler, IHttpSignature
    {
        private readonly PeltaLinApiDispatchAreaDomainHandler dispatchHandler = new PeltaLinApiDispatchAreaDomainHandler();
        private string timeStamp;

        public PeltaLinApiHttpRequestOptions()
        {
            this.Method = "POST";
            this.UserAgent = PosClientContext.ApplicationFullVersion;
            this.Headers.Add("accept-encoding", "gzip,deflate");
            this.Headers.Add("Version", PosClientContext.ApplicationVersion);
            this.KeepAlive = true;
        }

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

        public Uri Build(HttpRequestOptions options)
        {
            return dispatchHandler.Build(options);
        }

        public void OnException(HttpRequestOptions options, IHttpResult result)
        {
            dispatchHandler.OnException(options, result);
        }

        public void HandleResult(IHttpResult result, HttpRequestOptions options)
        {
        }

        public void DoSignature(HttpRequestOptions options)
        {
            var account = SecurityContext.Account != null ? SecurityContext.Account.Account : string.Empty;
            this.Headers["account"] = account;
            this.Headers["deviceNumber"] = PosClientContext.DeviceId;
            this.Headers["time-stamp"] = TimeStamp;
            var token = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.DataReportApiToken, string.Empty);
            this.Headers["data-token-signature-v2"] = CombinedMD5Calculator.ComputeMD5(this.Content?.GetBytes() ?? new byte[0],
                                                                                    account,
                                                                                    PosClientContext.DeviceId,
                                                                                    TimeStamp,
                                                                                    token);
        }
    }
}
