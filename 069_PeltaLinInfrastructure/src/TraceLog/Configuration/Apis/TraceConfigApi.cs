/*
 * Fetches three pieces of trace-log configuration over HTTP: the upload settings and the write
 * config from the file site, and the event blacklist rules from the API with the device id sent as
 * a header. Each method builds request options, sends them through HttpRequestClient, which
 * deserializes the JSON, and logs the outcome to the console. Exceptions raised during the request
 * are caught inside each method. The upload fetch reports failure by returning null. The other two
 * fetches return a result object with Success false and, where known, an ErrorMessage. No state is
 * kept between calls.
 */
using System;
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Device;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Linq;
using PeltaLin.Infrastructure.Net.Http.Platform;
using PeltaLin.Infrastructure.TraceLog.Abstractions;

namespace PeltaLin.Infrastructure.TraceLog.Configuration.Apis
{
    public class TraceConfigApi : ITraceConfigApi
    {
        /// <summary>
        /// The two config paths are appended to the file-site base and the blacklist path to the
        /// API base, as selected by UseFileSite or UsePeltaLinApi below.
        /// </summary>
        private const string RemoteUploadConfigUrlPath = "/config/traceloguploadconfig.json";
        private const string TraceLogEventConfigUrlPath = "/data_report/blacklist";
        private const string RemoteWriteConfigUrlPath = "/config/TraceLogWriteConfig.json";

        public TraceLogUploadConfig FetchUploadConfig()
        {
            try
            {
                var requestOptions = PeltaLinHttp.UseFileSite()
                    .SetApiPath(RemoteUploadConfigUrlPath);

                var httpClient = new HttpRequestClient(requestOptions);
                var result = httpClient.GetHttpJsonResult<TraceLogUploadConfig>();
                // If the client returns no result object, reading Data throws, and the catch turns
                // that into a null return.
                var uploadConfig = result.Data;

                if (uploadConfig != null)
                {
                    Console.WriteLine("[TraceConfigApi] 远程上传配置获取成功");
                    Console.WriteLine($"[TraceConfigApi] BatchSize: {uploadConfig.BatchSize}, IntervalSeconds: {uploadConfig.IntervalSeconds}");
                }
                else
                {
                    Console.WriteLine("[TraceConfigApi] 远程上传配置解析失败");
                }

                return uploadConfig;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[TraceConfigApi] 获取远程上传配置失败: {ex.Message}");
                return null;
            }
        }

        public TraceEventBlacklistFetchResult FetchTraceEventBlacklistRules()
        {
            // Starting as a failure means any path that does not explicitly succeed returns
            // Success false.
            var result = new TraceEventBlacklistFetchResult { Success = false, Rules = null };

            try
            {
                var requestOptions = PeltaLinHttp.UsePeltaLinApi()
                    .SetApiPath(TraceLogEventConfigUrlPath)
                    .HttpGet()
                    .SetHeader("DeviceId", DeviceInfoManager.Instance.GetDeviceId());

                var httpClient = new HttpRequestClient(requestOptions);
                var httpResult = httpClient.GetHttpJsonResult<PeltaLinApiResult<TraceLogEventRuleConfig>>();
                var peltaLinResult = httpResult?.Data;

                if (peltaLinResult != null)
                {
                    // Success needs both a parsed envelope and a Success status. On success, Rules
                    // can still be null when the envelope has no Data. When the status is not
                    // Success, ErrorMessage stays unset.
                    bool isSuccess = peltaLinResult.Status == PeltaLinApiResponseStatus.Success;
                    result.Success = isSuccess;
                    result.Rules = isSuccess ? peltaLinResult.Data?.rules : null;
                    Console.WriteLine(isSuccess
                        ? "[TraceConfigApi] 黑名单规则获取成功"
                        : "[TraceConfigApi] 黑名单规则获取失败（状态非 Success）");
                }
                else
                {
                    result.Success = false;
                    result.ErrorMessage = "响应体为空";
                    Console.WriteLine("[TraceConfigApi] 黑名单规则获取失败：响应体为空");
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ErrorMessage = ex.Message;
                Console.WriteLine($"[TraceConfigApi] 获取 TraceLogEventConfig 异常: {ex.Message}");
            }

            return result;
        }

        public TraceLogWriteConfigFetchResult FetchTraceLogWriteConfig()
        {
            var result = new TraceLogWriteConfigFetchResult { Success = false, Config = null };
            try
            {
                var requestOptions = PeltaLinHttp.UseFileSite()
                    .SetApiPath(RemoteWriteConfigUrlPath);

                var httpClient = new HttpRequestClient(requestOptions);
                var httpResult = httpClient.GetHttpJsonResult<TraceLogWriteConfig>();
                // Unlike the blacklist call, Data is read without a null-conditional, so a missing
                // result object throws and its message ends up in ErrorMessage.
                var cfg = httpResult.Data;

                if (cfg != null)
                {
                    result.Success = true;
                    result.Config = cfg;
                    Console.WriteLine("[TraceConfigApi] 写入配置获取成功");
                }
                else
                {
                    result.Success = false;
                    result.ErrorMessage = "空配置";
                    Console.WriteLine("[TraceConfigApi] 写入配置为空");
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ErrorMessage = ex.Message;
                Console.WriteLine($"[TraceConfigApi] 获取写入配置失败: {ex.Message}");
            }

            return result;
        }

        /// <summary>
        /// This is the payload shape inside the API envelope for blacklist rules. Only rules is
        /// read in this class; total and lastUpdatedAt are deserialized but not consumed here.
        /// </summary>
        public class TraceLogEventRuleConfig
        {
            public int total { get; set; }
            public string lastUpdatedAt { get; set; }
            public TraceEventBlacklistRule[] rules { get; set; }
        }
    }
}
