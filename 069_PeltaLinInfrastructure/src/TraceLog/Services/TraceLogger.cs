/*
 * Turns trace events into TraceLogEntry objects and writes them to a repository on a background
 * task, so callers never wait on storage. The BuildLog overloads all end in the six-parameter
 * BuildLog, and the Log overloads that take fields build through it and then call
 * Log(TraceLogEntry), filling in the current UTC time and null field maps where these are omitted.
 * Link and Cost also end in Log(TraceLogEntry). That method consults TraceLogWriteConfig, then
 * queues a copy of the entry in a blocking queue that one long-running task drains into
 * ITraceLogRepository.SaveOrUpdate. When the queue reaches 10000 entries it is emptied before the
 * next add, and overflow and storage-error messages are each throttled to one per minute.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Configuration;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Storage;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Infrastructure.TraceLog.Services
{
    /// <summary>
    /// 操作日志记录器（单例模式）
    /// 支持配置化控制 + 跨服务 TraceId
    /// </summary>
    public sealed partial class TraceLogger
    {
        #region 单例
        
        /// <summary>
        /// The static initializer creates this default logger once with the default
        /// TraceLogRepository; the constructor stays public, so other instances with their own
        /// repository and their own consumer task can exist.
        /// </summary>
        public static TraceLogger Current => _traceLogger;
        private static readonly TraceLogger _traceLogger = new TraceLogger();
        
        #endregion
        
        #region 字段
        
        private readonly ITraceLogRepository _repo;
        /// <summary>
        /// These hold the UTC tick counts of the last storage-error and overflow messages, with
        /// zero meaning none yet; being static, they throttle messages across all instances.
        /// </summary>
        private static long _lastSaveOrUpdateErrorLogTickUtc;
        private static long _lastQueueOverflowLogTickUtc;
        /// <summary>
        /// At this queue size TrimPendingEntriesIfNeeded empties the whole queue rather than
        /// dropping only the oldest entries.
        /// </summary>
        private const int MaxPendingEntryCount = 10000;
        private readonly BlockingCollection<TraceLogEntry> _pendingEntries;
        private readonly object _pendingEntriesTrimLock = new object();
        private readonly Task _backgroundPersistTask;
        
        #endregion
        
        #region 构造

        public TraceLogger(ITraceLogRepository repo = null)
        {
            _repo = repo ?? new TraceLogRepository();
            // The ConcurrentQueue backing keeps first-in first-out order for the single consumer;
            // no bound is set, so the trim in Log is the only size limit.
            _pendingEntries = new BlockingCollection<TraceLogEntry>(new ConcurrentQueue<TraceLogEntry>());
            // LongRunning asks for a dedicated thread, because ProcessPendingEntries blocks for as
            // long as the queue stays open.
            _backgroundPersistTask = Task.Factory.StartNew(
                ProcessPendingEntries,
                CancellationToken.None,
                TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
        }
        
        #endregion
        
        #region 跨服务 TraceId 扩展
        
        /// <summary>
        /// 在两个TraceId之间创建链接（long类型）
        /// </summary>
        public bool Link(long mainTraceId, params string[] traceIds)
        {
            return Link(mainTraceId.ToString(), traceIds);
        }
        
        /// <summary>
        /// 在两个TraceId之间创建链接（long类型）
        /// </summary>
        public bool Link(long mainTraceId, params long[] traceIds)
        {
            // Long IDs become strings so every Link overload ends in the string form; for example,
            // (42, 7, 8) links "42" to "7" and "8".
            string[] rrr = Array.ConvertAll(traceIds, o => o.ToString());
            return Link(mainTraceId.ToString(), rrr);
        }
        
        /// <summary>
        /// 在两个TraceId之间创建链接（string类型）
        /// </summary>
        public bool Link(string mainTraceId, params string[] traceIds)
        {
            TraceLink traceLink = new TraceLink(mainTraceId, traceIds);
            return Link(traceLink);
        }

        /// <summary>
        /// 在两个TraceId之间创建链接
        /// </summary>
        public bool Link(TraceLink traceLink)
        {
            // The link becomes an ordinary entry and goes through the same write filter and queue
            // as any other log.
            TraceLogEntry entry = traceLink.Link();
            return Log(entry);
        }
        #endregion
        
        #region 扩展方法

        public TraceLogEntry BuildLog(
            long traceId, 
            TraceEvent @event, 
            string msg)
        {
            // A long trace ID becomes its decimal string, and the omitted event time defaults to
            // the current UTC time.
            return BuildLog(
                traceId.ToString(), 
                @event, 
                DateTimeOffset.UtcNow, 
                null,
                null,
                msg);
        }

        public TraceLogEntry BuildLog(
            long traceId,
            TraceEvent @event,
            Dictionary<string, object> bizFields,
            string msg)
        {
            return BuildLog(
                traceId.ToString(),
                @event,
                DateTimeOffset.UtcNow,
                bizFields,
                null,
                msg);
        }

        public TraceLogEntry BuildLog(
            long traceId,
            TraceEvent @event,
            DateTimeOffset eventTime,
            Dictionary<string, object> bizFields,
            string msg)
        {
            return BuildLog(
                traceId.ToString(),
                @event,
                eventTime,
                bizFields,
                null,
                msg);
        }

        public TraceLogEntry BuildLog(
            string traceId,
            TraceEvent @event,
            string msg)
        {
            return BuildLog(traceId, @event, DateTimeOffset.UtcNow, null, null, msg);
        }

        public TraceLogEntry BuildLog(
            string traceId,
            TraceEvent @event,
            Dictionary<string, object> bizFields,
            string msg)
        {
            return BuildLog(traceId, @event, DateTimeOffset.UtcNow, bizFields, null, msg);
        }

        public TraceLogEntry BuildLog(
            string traceId,
            TraceEvent @event,
            DateTimeOffset eventTime,
            Dictionary<string, object> bizFields,
            string msg)
        {
            return BuildLog(traceId, @event, eventTime, bizFields, null, msg);
        }

        public TraceLogEntry BuildLog(
            string traceId,
            TraceEvent @event, 
            DateTimeOffset eventTime,
            Dictionary<string, object> bizFields,
            Dictionary<string, object> localFields,
            string msg)
        {
            // Only message, event and time are set here; every other property keeps its
            // TraceLogEntry default.
            TraceLogEntry entry = new TraceLogEntry 
            { 
                Message = msg,
                Event = @event,
                EventTime = eventTime
            };

            // Each map is copied key by key into the entry's own dictionaries, so later edits to
            // the caller's dictionaries do not change the entry; a null map adds nothing.
            if (bizFields != null)
            {
                foreach (var kv in bizFields)
                {
                    entry.BizFields[kv.Key] = kv.Value;
                }
            }

            if (localFields != null)
            {
                foreach (var kv in localFields)
                {
                    entry.LocalFields[kv.Key] = kv.Value;
                }
            }

            // The trace ID is assigned without any check, so a null or empty ID passes through.
            entry.TraceId = traceId;

            return entry;
        }

        public bool Log(
            long traceId, 
            TraceEvent @event, 
            string msg)
        {
            return Log(
                traceId.ToString(), 
                @event, 
                DateTimeOffset.UtcNow, 
                null, 
                msg);
        }
        
        public bool Log(
            long traceId, 
            TraceEvent @event, 
            Dictionary<string, object> bizFields, 
            string msg)
        {
            return Log(
                traceId.ToString(), 
                @event, 
                DateTimeOffset.UtcNow, 
                bizFields, 
                msg);
        }

        public bool Log(
            long traceId, 
            TraceEvent @event, 
            DateTimeOffset eventTime,
            Dictionary<string, object> bizFields,
            string msg)
        {
            return Log(
                traceId.ToString(), 
                @event, 
                eventTime, 
                bizFields, 
                msg);
        }

        public bool Log(
            string traceId, 
            TraceEvent @event, 
            string msg)
        {
            return Log(traceId, @event, DateTimeOffset.UtcNow, null, msg);
        }

        public bool Log(
            string traceId, 
            TraceEvent @event,
            Dictionary<string, object> bizFields, 
            string msg)
        {
            return Log(traceId, @event, DateTimeOffset.UtcNow, bizFields, msg);
        }

        public bool Log(
            string traceId, 
            TraceEvent @event, 
            DateTimeOffset eventTime,
            Dictionary<string, object> bizFields,
            string msg)
        {
            return Log(traceId, @event, eventTime, bizFields, null, msg);
        }

        public bool Log(
            string traceId, 
            TraceEvent @event, 
            DateTimeOffset eventTime,
            Dictionary<string, object> bizFields,
            Dictionary<string, object> localFields,
            string msg)
        {
            TraceLogEntry entry = BuildLog(traceId, @event, eventTime, bizFields, localFields, msg);
            return Log(entry);
        }

        /// <summary>
        /// 记录操作日志；已有耗时数据时使用
        /// </summary>
        public bool Cost(
            TraceLogEntry entry,
            ulong ulCost)
        {
            // The cost is applied to the caller's own entry before Log takes its copy.
            entry.SetCost(ulCost);
            return Log(entry);
        }
        
        public bool Log(TraceLogEntry entry)
        {
            // Null is the only input refused up front; true means the entry was accepted for
            // queuing, not stored, since the write happens later on the background task.
            if (entry == null)
            {
                return false;
            }

            try
            {
                // An entry the write config disallows is dropped yet reported as true, the same as
                // a queued entry; a missing config, or one that throws, lets the entry through.
                TraceLogWriteConfig cfg = TraceLogWriteConfig.Current;
                if (cfg != null && !cfg.IsWriteAllowed(entry))
                {
                    return true;
                }
            }
            catch
            {
                // 配置读取失败时，保持原有写入行为
            }

            try
            {
                // Trimming runs before the add, so when the queue hits the limit the backlog is
                // discarded and this entry becomes the first in the emptied queue.
                TrimPendingEntriesIfNeeded();
                // A copy is queued so that changes the caller makes to the entry after Log returns
                // do not reach what the background task writes.
                _pendingEntries.Add(CloneEntry(entry));
                return true;
            }
            catch (Exception ex)
            {
                TryLogSaveOrUpdateError(ex);
                return false;
            }
        }

        private void ProcessPendingEntries()
        {
            // This blocks while the queue is empty and yields entries in arrival order; each
            // storage failure is logged and that entry skipped, so one failed write does not stop
            // the consumer.
            foreach (TraceLogEntry entry in _pendingEntries.GetConsumingEnumerable())
            {
                if (entry == null)
                {
                    continue;
                }

                try
                {
                    _repo.SaveOrUpdate(entry);
                }
                catch (Exception ex)
                {
                    TryLogSaveOrUpdateError(ex);
                }
            }
        }
        
        #endregion

        #region 辅助方法
        /// <summary>
        /// Copies the listed properties and both field maps into new dictionaries; the values
        /// inside the maps are shared with the original, not copied.
        /// </summary>
        private static TraceLogEntry CloneEntry(TraceLogEntry entry)
        {
            TraceLogEntry clone = new TraceLogEntry
            {
                UId = entry.UId,
                Account = entry.Account,
                UserId = entry.UserId,
                DeviceId = entry.DeviceId,
                DeviceName = entry.DeviceName,
                Version = entry.Version,
                TraceId = entry.TraceId,
                Event = entry.Event,
                SubEvent = entry.SubEvent,
                EventTime = entry.EventTime,
                Message = entry.Message,
                Uploaded = entry.Uploaded,
                FailCount = entry.FailCount,
                UploadForbidden = entry.UploadForbidden,
                CreatedAt = entry.CreatedAt
            };

            // Clearing first leaves the clone holding exactly the source's keys, whatever a new
            // entry starts with.
            clone.BizFields.Clear();
            foreach (var kv in entry.BizFields)
            {
                clone.BizFields[kv.Key] = kv.Value;
            }

            clone.LocalFields.Clear();
            foreach (var kv in entry.LocalFields)
            {
                clone.LocalFields[kv.Key] = kv.Value;
            }

            return clone;
        }

        private void TrimPendingEntriesIfNeeded()
        {
            // The unlocked check keeps the usual path lock-free; the re-check under the lock stops
            // a second producer that also saw the limit from draining again.
            if (_pendingEntries.Count < MaxPendingEntryCount)
            {
                return;
            }

            lock (_pendingEntriesTrimLock)
            {
                if (_pendingEntries.Count < MaxPendingEntryCount)
                {
                    return;
                }

                int removedCount = 0;
                TraceLogEntry dummy;
                // TryTake removes everything currently queued, not just the excess: with 10000
                // pending, all 10000 are dropped. The consumer may take some at the same time, so
                // removedCount can be lower.
                while (_pendingEntries.TryTake(out dummy))
                {
                    removedCount++;
                }

                TryLogPendingQueueOverflow(removedCount);
            }
        }

        private static void TryLogPendingQueueOverflow(int removedCount)
        {
            // If the drain found nothing because the consumer emptied the queue first, no warning
            // is written.
            if (removedCount <= 0)
            {
                return;
            }

            try
            {
                long nowTicks = DateTime.UtcNow.Ticks;
                long throttleTicks = TimeSpan.FromMinutes(1).Ticks;
                long lastLogTicks = Interlocked.Read(ref _lastQueueOverflowLogTickUtc);
                // A message is written when none has been yet (tick 0) or at least a minute has
                // passed since the last one; a drop 30 seconds after the previous warning goes
                // unreported.
                if (lastLogTicks > 0 && nowTicks - lastLogTicks < throttleTicks)
                {
                    return;
                }

                Interlocked.Exchange(ref _lastQueueOverflowLogTickUtc, nowTicks);
                LoggerFactory.GetLogger().Warn(
                    string.Format(
                        "[TraceLogger] 异步落库队列积压过大，已丢弃当前内存中的待写记录。Dropped={0}, Threshold={1}",
                        removedCount,
                        MaxPendingEntryCount));
            }
            catch
            {
                // 日志器异常不应影响主流程
            }
        }

        private static void TryLogSaveOrUpdateError(Exception ex)
        {
            try
            {
                long nowTicks = DateTime.UtcNow.Ticks;
                long throttleTicks = TimeSpan.FromMinutes(1).Ticks;
                long lastLogTicks = Interlocked.Read(ref _lastSaveOrUpdateErrorLogTickUtc);
                // This uses the same one-minute throttle as the overflow warning but its own
                // timestamp, so an error and an overflow can each be reported in the same minute;
                // suppressed errors are dropped, not counted.
                if (lastLogTicks > 0 && nowTicks - lastLogTicks < throttleTicks)
                {
                    return;
                }

                Interlocked.Exchange(ref _lastSaveOrUpdateErrorLogTickUtc, nowTicks);
                LoggerFactory.GetLogger().Error("[TraceLogger] SaveOrUpdate 写库失败。", ex);
            }
            catch
            {
                // 日志器异常不应影响主流程
            }
        }
        #endregion
    }
}
