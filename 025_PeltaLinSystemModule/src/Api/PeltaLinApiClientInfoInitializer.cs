/*
 * Fills in client identification on outgoing HTTP request options before they are sent. Initialize
 * picks one of two header sets. Requests matched to the "/data_report/" context get the user
 * agent, version and build number. All other requests get the API key, accepted encodings,
 * account, timestamp, device details, a request id and a trace id, each added through
 * SetHeaderIfNotExit.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Linq;

namespace PeltaLin.SystemModule.Api
{
    internal class PeltaLinApiClientInfoInitializer
    {
        protected const string APIKEY = "YOUR_API_KEY";
        /// <summary>
        /// Tells the server the client accepts gzip or deflate compressed responses.
        /// </summary>
        protected const string ACCEPTENCODING = "gzip,deflate";

        public void Initialize(HttpRequestOptions options)
        {
            //判断是否是报表Api的请求：
            if (IsDataReportApiRequest(options))
            {
                InitDataReportApiOptions(options);
            }
            else
            {
                InitDefaultStoreApiOptions(options);
            }
        }

        private void InitDefaultStoreApiOptions(HttpRequestOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            options.KeepAlive = true;
            options.UserAgent = PosClientContext.ApplicationFullVersion;

            options.SetHeaderIfNotExit("apiKey", APIKEY);

            options.SetHeaderIfNotExit("accept-encoding", ACCEPTENCODING);

            // The account header is sent only when an account is set in the security context.
            if (SecurityContext.Account != null)
            {
                options.SetHeaderIfNotExit("account", SecurityContext.Account.Account);
            }
            options.SetHeaderIfNotExit("time-stamp", options.GetTimeStamp().ToString());
            options.SetHeaderIfNotExit("deviceNumber", PosClientContext.DeviceId);
            // A new GUID is made on each call, written as 32 hex digits without hyphens.
            options.SetHeaderIfNotExit("RequestId", Guid.NewGuid().ToString("N"));
            string oldDeviceId = PosClientContext.OldDeviceId;
            // The old device number is sent only when an earlier id exists and differs from the
            // current one.
            if (!string.IsNullOrEmpty(oldDeviceId) && PosClientContext.DeviceId != oldDeviceId)
                options.SetHeaderIfNotExit("oldDeviceNumber", PosClientContext.OldDeviceId);
            options.SetHeaderIfNotExit("clientDeviceName", PosClientContext.DeviceName);
            options.SetHeaderIfNotExit("clientDeviceSN", PosClientContext.DeviceSN);
            options.SetHeaderIfNotExit("clientVersion", ClientInfo.GetClientInfo().ToString());

            //Add TraceId
            options.SetHeaderIfNotExit("traceId", CallStackContext.current?.GetTraceIdWithInit());

        }

        private bool IsDataReportApiRequest(HttpRequestOptions options)
        {
            // Only the "/data_report/" context is matched, through a custom context path or a path
            // prefix.
            return ContextPathHelper.IsRequestContextOption(options, new string[] { "/data_report/" });
        }

        private void InitDataReportApiOptions(HttpRequestOptions options)
        {
            options.UserAgent = PosClientContext.ApplicationFullVersion;
            options.SetHeaderIfNotExit("Version", PosClientContext.ApplicationVersion);
            options.SetHeaderIfNotExit("BuildNum", new Version(PosClientContext.ApplicationVersion).Revision.ToString());
            options.KeepAlive = true;

        }
    }
}
