using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.TraceLog.Models;

namespace PeltaLin.Infrastructure.TraceLog.Services
{
    /// <summary>
    /// The rest of TraceLogger (069 TraceLogger.cs): begin and end of an application-layer call.
    /// </summary>
    public sealed partial class TraceLogger
    {
        private readonly ConcurrentDictionary<string, AppLayerCall> _openAppLayerCalls = new ConcurrentDictionary<string, AppLayerCall>();

        /// <summary>
        /// Logs the start of action called by sender (a Debug entry with a new trace id, the
        /// arguments as JSON in the biz field "args") and starts timing it on this thread.
        /// </summary>
        public bool TouchAppLayerBegin(object sender, string action, object args)
        {
            var call = new AppLayerCall(UIdGenerator.CreateNew().ToString());
            _openAppLayerCalls[AppLayerKey(sender, action)] = call;

            TraceLogEntry entry = BuildLog(call.TraceId, TraceEvent.Debug, AppLayerName(sender, action) + " begin");
            entry.BizFields["args"] = ToJson(args);
            return Log(entry);
        }

        /// <summary>
        /// Logs the end of the action begun by TouchAppLayerBegin on this thread, with the same
        /// trace id, the elapsed milliseconds as its cost and the result as JSON in the local field
        /// "result" (kept on this device). Without a begin, the entry gets a new trace id and no
        /// cost.
        /// </summary>
        public bool TouchAppLayerEnd(object sender, string action, object result)
        {
            AppLayerCall call;
            _openAppLayerCalls.TryRemove(AppLayerKey(sender, action), out call);

            TraceLogEntry entry = BuildLog(call?.TraceId ?? UIdGenerator.CreateNew().ToString(), TraceEvent.Debug, AppLayerName(sender, action) + " end");
            entry.LocalFields["result"] = ToJson(result);
            if (call != null)
            {
                entry.SetCost((ulong)call.Stopwatch.ElapsedMilliseconds);
            }
            return Log(entry);
        }

        private static string AppLayerName(object sender, string action)
        {
            return (sender == null ? string.Empty : sender.GetType().Name + ".") + action;
        }

        private static string AppLayerKey(object sender, string action)
        {
            int senderId = sender == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(sender);
            return Thread.CurrentThread.ManagedThreadId + "|" + senderId + "|" + action;
        }

        private static string ToJson(object value)
        {
            if (value == null)
            {
                return null;
            }
            try
            {
                return JsonConvert.SerializeObject(value, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            }
            catch (Exception)
            {
                return value.ToString();
            }
        }

        private sealed class AppLayerCall
        {
            public AppLayerCall(string traceId)
            {
                TraceId = traceId;
                Stopwatch = Stopwatch.StartNew();
            }

            public string TraceId { get; }

            public Stopwatch Stopwatch { get; }
        }
    }
}
