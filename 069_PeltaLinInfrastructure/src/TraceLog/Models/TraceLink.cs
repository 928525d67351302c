/*
 * Collects related trace ids under one main trace id and builds a TraceLink event entry whose
 * "traceIds" biz field holds them. Ids accumulate in call order across AddTraceId calls, and
 * duplicates are kept.
 */
using System.Collections.Generic;

namespace PeltaLin.Infrastructure.TraceLog.Models
{
    /// <summary>
    /// TraceLink API 封装
    /// </summary>
    public sealed class TraceLink
    {
        private readonly List<string> _traceIds = new List<string>();
        private readonly string _mainTraceId;

        /// <summary>
        /// Chaining to the single-argument constructor sets the main id before the initial ids are
        /// added.
        /// </summary>
        public TraceLink(string mainTraceId, string[] traceIds) : this(mainTraceId)
        {
            AddTraceId(traceIds);
        }

        public TraceLink(string mainTraceId)
        {
            _mainTraceId = mainTraceId;
        }

        public void AddTraceId(params string[] traceIds)
        {
            if (traceIds != null)
            {
                // A null array is ignored, but null elements inside a non-null array are added.
                _traceIds.AddRange(traceIds);
            }
        }

        public TraceLogEntry Link()
        {
            return Link(_traceIds);
        }

        /// <summary>
        /// 记录 traceLink 日志日志
        /// </summary>
        private TraceLogEntry Link(IEnumerable<string> traceIds)
        {
            var traceLogInfo = new TraceLogEntry();
            traceLogInfo.TraceId = _mainTraceId;
            traceLogInfo.Message = $"跨端或者跨业务 trace 互相串联";
            traceLogInfo.Event = TraceEvent.TraceLink;
            traceLogInfo.BizFields.Add("traceIds", traceIds);
            return traceLogInfo;
        }
    }
}
