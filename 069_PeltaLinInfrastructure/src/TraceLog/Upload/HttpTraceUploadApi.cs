/*
 * Sends a batch of trace entries to the report endpoint as one gzip JSON POST and turns the
 * outcome into a bool. Any exception along the way is reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Linq;
using PeltaLin.Infrastructure.Net.Http.Platform;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Models;

namespace PeltaLin.Infrastructure.TraceLog.Upload
{
    public sealed class HttpTraceUploadApi : ITraceUploadApi
    {
        public const string ApiPath = "/data_report/report";

        public bool UploadBatch(string batchId, IEnumerable<TraceLogEntry> entries)
        {
            try
            {
                // Null input counts as a failure, while an empty batch counts as done with nothing
                // sent.
                if (entries == null) return false;
                var count = entries.Count();
                if (count == 0) return true;

                // The device name and ID headers are taken from the first entry alone. Entries
                // from other devices send no headers of their own.
                var first = entries.FirstOrDefault();
                // Lazy projection, enumerated when the body is serialized: each item carries the
                // event time converted to local time and the event name as text.
                var payloadItems = entries.Select(o => new
                {
                    EventTime = o.EventTime.ToLocalTime(),
                    EventName = o.Event.ToString(),
                    TraceNo = o.TraceId,
                    BIZFields = o.BizFields
                });

                var result = HttpRequestOptionsExtensions.SetApiPath(PeltaLinHttp.UsePeltaLinApi(), ApiPath)
                    .HttpPost()
                    .SetJsonContentWithGzip(new
                    {
                        Cnt = count,
                        CliSerialCodeData = payloadItems
                    }, 1024 * 5)
                    .SetHeader("Uid", batchId)
                    .SetHeader("ClientType", "PC-POS")
                    .SetHeader("DeviceName", first?.DeviceName)
                    .SetHeader("DeviceId", first?.DeviceId)
                    .GetHttpPeltaLinApiResult();

                // Only the Success status counts as uploaded.
                return result.Status == PeltaLinApiResponseStatus.Success;
            }
            catch
            {
                return false;
            }
        }
    }
}
