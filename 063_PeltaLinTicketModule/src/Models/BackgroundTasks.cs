/*
 * Retries abnormal return tickets on one background thread. Callers add items with
 * EnqueuePullTicket, or call StartPullTicket, which can first reload stored items from the ticket
 * repository, and both then signal an AutoResetEvent. The worker wakes, runs a batch through
 * PullTicketProcess, and puts back any item whose process still reports a retry delay. Pending
 * work is a FIFO of keys plus a dictionary holding the latest info per key, both guarded by
 * locking _pendingInfos, so repeated enqueues of the same ticket collapse into one queued entry.
 * Positive retry delays are served by a one-shot Timer whose callback calls StartPullTicket again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.TicketModule.Models
{
    public static class BackgroundTasks
    {
        /// <summary>
        /// Does not reload stored items; it only makes sure the worker exists and wakes it.
        /// </summary>
        public static void StartPullTicket()
        {
            StartPullTicket(false);
        }

        public static void StartPullTicket(bool loadFromStorage)
        {
            // Runs before the reload so the worker exists even when the repository call throws.
            EnsurePullTicketWorkerStarted();
            try
            {
                if (loadFromStorage)
                {
                    EnqueueFromStorage();
                }
            }
            catch (Exception ex)
            {
                // Reload failures are logged and swallowed rather than rethrown to the caller.
                LoggerFactory.GetLogger().ErrorFormat("恢复异常拉单队列失败：{0}", ex.ToString());
            }
            finally
            {
                // Set in finally so the worker still drains whatever is already queued when the
                // reload fails; several Sets before the worker waits count as one wake-up.
                _pullTicketSignal.Set();
            }
        }

        public static void EnqueuePullTicket(AbnormalReturnTicketInfo abnormalReturnTicketInfo)
        {
            EnsurePullTicketWorkerStarted();
            EnqueueInternal(abnormalReturnTicketInfo);
            _pullTicketSignal.Set();
        }

        private static readonly AutoResetEvent _pullTicketSignal = new AutoResetEvent(false);
        /// <summary>
        /// Keys give processing order; _pendingInfos holds the current info for each queued key.
        /// </summary>
        private static readonly Queue<string> _pendingKeys = new Queue<string>();
        private static readonly Dictionary<string, AbnormalReturnTicketInfo> _pendingInfos = new Dictionary<string, AbnormalReturnTicketInfo>();
        /// <summary>
        /// Read and written only under the _pendingInfos lock, so two racing callers start one
        /// thread.
        /// </summary>
        private static bool _pullTicketWorkerStarted = false;
        /// <summary>
        /// Created on first use and afterwards rearmed with Change.
        /// </summary>
        private static Timer _retryTimer = null;

        private static void EnsurePullTicketWorkerStarted()
        {
            lock (_pendingInfos)
            {
                if (_pullTicketWorkerStarted)
                {
                    return;
                }


                // Background thread, so it does not keep the process alive on shutdown.
                Thread workerThread = new Thread(LoopPullTicket)
                {
                    IsBackground = true,
                    Name = "TicketModule.PullTicketWorker"
                };
                workerThread.Start();
                _pullTicketWorkerStarted = true;
            }
        }

        private static void LoopPullTicket()
        {
            while (true)
            {
                // Blocks until one of the Set calls; PullTicketCore sets the event again itself
                // when work is left over.
                _pullTicketSignal.WaitOne();
                PullTicketCore();
            }
        }

        private static void EnqueueFromStorage()
        {
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
            // Items stored with status 1 or 2 are reloaded; a null or empty result for a status is
            // skipped.
            int[] failedStatuses = new[] { 1, 2 };
            for (int statusIndex = 0; statusIndex < failedStatuses.Length; statusIndex++)
            {
                var failedInfos = ticketRepository.GetAbnormalReturnTicketInfos(failedStatuses[statusIndex]);
                if (failedInfos == null || failedInfos.Count == 0)
                {
                    continue;
                }

                for (int infoIndex = 0; infoIndex < failedInfos.Count; infoIndex++)
                {
                    // Goes through the same deduplication, so items already pending are refreshed,
                    // not doubled.
                    EnqueueInternal(failedInfos[infoIndex]);
                }
            }
        }

        private static void EnqueueInternal(AbnormalReturnTicketInfo abnormalReturnTicketInfo)
        {
            // Null info or a blank TicketSn is silently ignored.
            if (abnormalReturnTicketInfo == null || string.IsNullOrWhiteSpace(abnormalReturnTicketInfo.TicketSn))
            {
                return;
            }

            // Key joins SourceTicketUid and TicketSn, e.g. uid 42 and sn "A01" give "42_A01".
            string queueKey = string.Format("{0}_{1}", abnormalReturnTicketInfo.SourceTicketUid, abnormalReturnTicketInfo.TicketSn);
            lock (_pendingInfos)
            {
                // A duplicate replaces the stored info but keeps its original place in the queue.
                if (_pendingInfos.ContainsKey(queueKey))
                {
                    _pendingInfos[queueKey] = abnormalReturnTicketInfo;
                    return;
                }

                _pendingInfos[queueKey] = abnormalReturnTicketInfo;
                _pendingKeys.Enqueue(queueKey);
            }
        }

        private static bool TryDequeue(out AbnormalReturnTicketInfo abnormalReturnTicketInfo)
        {
            abnormalReturnTicketInfo = null;
            lock (_pendingInfos)
            {
                // Keys with no stored info are skipped; returns false once the queue is empty.
                while (_pendingKeys.Count > 0)
                {
                    var queueKey = _pendingKeys.Dequeue();
                    if (!_pendingInfos.TryGetValue(queueKey, out abnormalReturnTicketInfo))
                    {
                        continue;
                    }

                    _pendingInfos.Remove(queueKey);
                    return true;
                }
            }

            return false;
        }

        private static void PullTicketCore()
        {
            int? nextRetryDelayMilliseconds = null;
            bool hasImmediateRetry = false;
            Dictionary<string, int> executionErrorSummary = null;

            {
                // The pass is capped at the count seen at start, so items re-enqueued during it
                // wait for a later pass; e.g. 3 pending, one asks to retry, the loop still stops
                // after 3.
                int pendingCountAtStart = GetPendingCount();
                for (int index = 0; index < pendingCountAtStart; index++)
                {
                    AbnormalReturnTicketInfo abnormalReturnTicketInfo;
                    if (!TryDequeue(out abnormalReturnTicketInfo))
                    {
                        break;
                    }

                    var process = new PullTicketProcess(abnormalReturnTicketInfo);
                    try
                    {
                        process.Execute();
                    }
                    catch (Exception ex)
                    {
                        if (executionErrorSummary == null)
                        {
                            executionErrorSummary = new Dictionary<string, int>();
                        }

                        // Failures are grouped by exception type and message so a batch logs one
                        // summary line with counts.
                        string errorKey = string.Format("{0}:{1}", ex.GetType().FullName, ex.Message);
                        int errorCount;
                        if (executionErrorSummary.TryGetValue(errorKey, out errorCount))
                        {
                            executionErrorSummary[errorKey] = errorCount + 1;
                        }
                        else
                        {
                            executionErrorSummary[errorKey] = 1;
                        }
                    }

                    // Called whether or not Execute threw; only the process's retry delay decides
                    // if the item goes back.
                    TryRequeueAndTrackDelay(process, abnormalReturnTicketInfo, ref nextRetryDelayMilliseconds, ref hasImmediateRetry);
                }
            }

            if (executionErrorSummary != null && executionErrorSummary.Count > 0)
            {
                var items = new List<string>(executionErrorSummary.Count);
                foreach (var item in executionErrorSummary)
                {
                    items.Add(string.Format("{0} x{1}", item.Key, item.Value));
                }

                LoggerFactory.GetLogger().ErrorFormat("后台拉取ticket批量执行异常汇总：{0}", string.Join("；", items.ToArray()));
            }

            // An immediate retry takes priority: the worker is re-signalled and no timer is set in
            // this pass.
            if (hasImmediateRetry && GetPendingCount() > 0)
            {
                _pullTicketSignal.Set();
                return;
            }

            // Holds the smallest positive delay seen in this pass.
            if (nextRetryDelayMilliseconds.HasValue)
            {
                ScheduleRetry(nextRetryDelayMilliseconds.Value);
                return;
            }

            // Covers items added by other threads during the pass.
            if (GetPendingCount() > 0)
            {
                _pullTicketSignal.Set();
            }
        }

        /// <summary>
        /// Null delay means no retry and the item is dropped; a delay of zero or less marks an
        /// immediate retry; otherwise the minimum is tracked, e.g. delays 3000 then 1000 leave
        /// 1000.
        /// </summary>
        private static void TryRequeueAndTrackDelay(PullTicketProcess process, AbnormalReturnTicketInfo abnormalReturnTicketInfo, ref int? nextRetryDelayMilliseconds, ref bool hasImmediateRetry)
        {
            var delay = process.GetRetryDelayMilliseconds(true);
            if (!delay.HasValue)
            {
                return;
            }

            EnqueueInternal(abnormalReturnTicketInfo);
            if (delay.Value <= 0)
            {
                hasImmediateRetry = true;
                return;
            }

            if (!nextRetryDelayMilliseconds.HasValue || delay.Value < nextRetryDelayMilliseconds.Value)
            {
                nextRetryDelayMilliseconds = delay.Value;
            }
        }

        private static int GetPendingCount()
        {
            lock (_pendingInfos)
            {
                return _pendingKeys.Count;
            }
        }

        private static void ScheduleRetry(int dueMilliseconds)
        {
            // Clamped to at least 1 ms; the period is Timeout.Infinite, so the timer fires once.
            dueMilliseconds = Math.Max(1, dueMilliseconds);
            lock (_pendingInfos)
            {
                if (_retryTimer == null)
                {
                    _retryTimer = new Timer(OnRetryTimer, null, dueMilliseconds, Timeout.Infinite);
                    return;
                }

                // Change resets the due time, so the latest call wins even when it is later than
                // an earlier pending one.
                _retryTimer.Change(dueMilliseconds, Timeout.Infinite);
            }
        }

        private static void OnRetryTimer(object state)
        {
            // Runs on a timer thread; StartPullTicket() skips the storage reload and only wakes
            // the worker.
            StartPullTicket();
        }
    }
}
