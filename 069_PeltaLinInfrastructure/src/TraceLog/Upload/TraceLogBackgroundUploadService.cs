/*
 * Runs three timers that move locally stored trace logs to a remote API. A config timer refreshes
 * the blacklist rules and pauses or resumes uploading. An upload timer hands one batch at a time
 * to a thread-pool task. A cleanup timer drops expired tables once a day, starting at the next
 * local midnight. Uploading starts paused and resumes only when FetchConfigFromApi succeeds.
 * Interlocked 0/1 flags keep the upload and cleanup scheduling from overlapping and let Start run
 * once until Dispose or a failed Start resets it.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Platform;
using PeltaLin.Infrastructure.TraceLog.Configuration;
using PeltaLin.Infrastructure.TraceLog.Configuration.Apis;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Infrastructure.TraceLog.Upload
{
    public sealed class TraceLogBackgroundUploadService : IDisposable
    {
        private readonly ITraceLogRepository _repo;
        private readonly ITraceUploadApi _api;

        private Timer _timer;
        private Timer _configTimer;
        private Timer _cleanupTimer;

        // 黑名单规则（从接口获取）
        public TraceEventBlacklistRule[] _blacklistRules;
        /// <summary>
        /// Created by Start and cancelled by Dispose. Tick and CleanupTick check it and pass its
        /// token to the tasks they schedule.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// 1 while an upload task is scheduled or running, 0 otherwise. Tick sets it;
        /// ProcessUpload's finally or a scheduling failure clears it.
        /// </summary>
        private int _processing;
        /// <summary>
        /// 1 once Start has claimed the service. Dispose and a failed Start set it back to 0.
        /// </summary>
        private int _started;
        // 上传暂停标志：为 true 时不再发送日志
        private volatile bool _uploadPaused = false;
        /// <summary>
        /// Same 0/1 guard as _processing, used for cleanup tasks.
        /// </summary>
        private int _cleanupProcessing;

        /// <summary>
        /// Either argument may be null, which selects TraceLogRepository or HttpTraceUploadApi.
        /// </summary>
        public TraceLogBackgroundUploadService(ITraceLogRepository repo = null, ITraceUploadApi api = null)
        {
            _repo = repo ?? new TraceLogRepository();
            _api = api ?? new HttpTraceUploadApi();
        }

        /// <summary>
        /// 从接口获取配置（包括黑名单），成功则恢复上传，失败则保持暂停
        /// </summary>
        private void FetchConfigFromApi()
        {
            try
            {
                TraceConfigApi api = new TraceConfigApi(); 
                var result = api.FetchTraceEventBlacklistRules();
                // On success the rules array is replaced as a whole, so a run already holding the
                // old reference keeps a consistent set. A null Rules array means no rule applies.
                if (result.Success)
                {
                    _blacklistRules = result.Rules;
                    _uploadPaused = false;
                    var rulesCount = result.Rules == null ? 0 : result.Rules.Length;
                    Console.WriteLine($"[TraceLogBackgroundUploadService] 配置获取成功（规则数：{rulesCount}），恢复上传");
                }
                else
                {
                    // A failed or throwing fetch pauses uploads again even after earlier
                    // successes, while the last rules stay in _blacklistRules.
                    _uploadPaused = true;
                    var msg = string.IsNullOrEmpty(result.ErrorMessage) ? "未知错误" : result.ErrorMessage;
                    Console.WriteLine($"[TraceLogBackgroundUploadService] 配置获取失败，暂停上传：{msg}");
                }
            }
            catch (Exception ex)
            {
                _uploadPaused = true;
                Console.WriteLine($"[TraceLogBackgroundUploadService] 拉取配置异常，暂停上传：{ex.Message}");
            }
        }

        public void Start()
        {
            // Only the caller that moves _started from 0 to 1 goes on; later calls return without
            // creating timers.
            if (Interlocked.CompareExchange(ref _started, 1, 0) != 0) return;
            _cts = new CancellationTokenSource();

            // 启动时暂停上传，直到从 API 获取成功
            _uploadPaused = true;

            // 先尝试一次远程拉取
            TraceLogUploadConfig.UpdateConfigFromRemoteAsync();

            TraceLogUploadConfig cfg = TraceLogUploadConfig.Current;
            // The upload period is clamped to at least 5 seconds: a configured 2 gives 5, and a
            // configured 30 stays 30.
            var uploadIntervalSeconds = Math.Max(5, cfg.IntervalSeconds);

            try
            {
                // A due time of zero makes the first Tick run at once, but it returns while
                // uploads are still paused. Real uploads begin on the first tick after a config
                // fetch succeeds.
                _timer = new Timer(
                    _ => Tick(),
                    null,
                    TimeSpan.Zero,
                    TimeSpan.FromSeconds(uploadIntervalSeconds));

                // 配置获取定时器
                var configInterval = TimeSpan.FromSeconds(cfg.ConfigFetchIntervalSeconds);
                // Also fires at once, and its first successful fetch clears the pause set above.
                _configTimer = new Timer(
                    _ => FetchConfigFromApi(),
                    null,
                    TimeSpan.Zero,
                    configInterval);

                // First runs at the next local midnight, as computed by GetNextCleanupDueTime, and
                // then every 24 hours.
                _cleanupTimer = new Timer(
                    _ => CleanupTick(),
                    null,
                    GetNextCleanupDueTime(),
                    TimeSpan.FromDays(1));

                // 启动时补偿性清理一次（避免应用长期运行导致跨天日志过期表未删除）
                CleanupTick();
            }
            catch
            {
                // A failure while creating timers undoes the partial setup and clears _started
                // before rethrowing, so Start can be called again.
                _timer?.Dispose();
                _timer = null;
                _configTimer?.Dispose();
                _configTimer = null;
                _cleanupTimer?.Dispose();
                _cleanupTimer = null;
                _cts?.Dispose();
                _cts = null;
                Interlocked.Exchange(ref _started, 0);
                throw;
            }
        }

        public void Dispose()
        {
            try
            {
                try
                {
                    // Cancelling and stopping the timers comes first, so tasks not yet started see
                    // a cancelled token. Errors here are swallowed so the disposals below still
                    // run.
                    _cts?.Cancel();
                    _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                    _configTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                    _cleanupTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                }
                catch { }
            }
            finally
            {
                _timer?.Dispose();
                _timer = null;
                _configTimer?.Dispose();
                _configTimer = null;
                _cleanupTimer?.Dispose();
                _cleanupTimer = null;
                _cts?.Dispose();
                _cts = null;
                // Resetting _started lets a later Start build a fresh set of timers and a new
                // token.
                Interlocked.Exchange(ref _started, 0);
            }
        }

        private void Tick()
        {
            // With no _cts, CancellationToken.None is used, and it is never cancelled.
            var token = _cts != null ? _cts.Token : CancellationToken.None;
            if (_cts != null && _cts.IsCancellationRequested) return;

            // 如果处于全局暂停状态，则跳过本次调度
            if (_uploadPaused) return;

            // Skips this tick if the previous upload task has not yet cleared _processing.
            if (Interlocked.CompareExchange(ref _processing, 1, 0) != 0) return;

            // token 在 StartNew 前做快照
            var scheduledToken = token;
            try
            {
                Task.Factory.StartNew(() => ProcessUpload(scheduledToken), scheduledToken, TaskCreationOptions.None, TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                // The task never started, so its finally cannot clear the flag. It is cleared here
                // to keep later ticks from being blocked.
                Interlocked.Exchange(ref _processing, 0);
                Console.WriteLine($"[TraceLogBackgroundUploadService] 调度上传任务失败: {ex.Message}");
            }
        }

        private void CleanupTick()
        {
            var token = _cts != null ? _cts.Token : CancellationToken.None;
            if (_cts != null && _cts.IsCancellationRequested) return;

            // Guards against overlapping runs from the daily timer and the direct call in Start.
            if (Interlocked.CompareExchange(ref _cleanupProcessing, 1, 0) != 0) return;

            var scheduledToken = token;
            try
            {
                Task.Factory.StartNew(() => ProcessCleanup(scheduledToken), scheduledToken, TaskCreationOptions.None, TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                Interlocked.Exchange(ref _cleanupProcessing, 0);
                Console.WriteLine($"[TraceLogBackgroundUploadService] 调度清理任务失败: {ex.Message}");
            }
        }

        private void ProcessUpload(CancellationToken token)
        {
            try
            {
                // 如果已处于全局暂停状态，直接退出
                if (_uploadPaused) return;

                // Cancellation is checked only here, so a run past this point finishes its batch.
                if (token != CancellationToken.None && token.IsCancellationRequested) return;

                var cfg = TraceLogUploadConfig.Current;
                if (cfg == null) return;

                // 拉取黑名单规则
                var blacklistRules = _blacklistRules;

                try
                {
                    // Each run handles one table and one batch from it, and the rest waits for
                    // later ticks.
                    var tableName = _repo.GetNextPendingTable(cfg.MaxRetryCount);
                    if (string.IsNullOrWhiteSpace(tableName)) return;

                    var batch = _repo.QueryPending(tableName, cfg.BatchSize, cfg.MaxRetryCount);

                    // 生成批次唯一 ID（UId）
                    var batchId = UIdGenerator.CreateNew().ToString();

                    if (batch == null || batch.Count == 0) return;

                    int maxFail = cfg.MaxRetryCount;
                    
                    // 识别需要标记为上传禁止的事件
                    var forbiddenEntries = batch.Where(e => IsEventBlacklisted(blacklistRules, e)).ToList();
                    // Blacklisted entries are marked forbidden in storage and left out of the
                    // upload below.
                    if (forbiddenEntries.Count > 0)
                    {
                        _repo.MarkUploadForbidden(tableName, forbiddenEntries.Select(e => e.UId));
                    }

                        
                    // 正常可上传的事件
                    var uploadable = batch.Where(e => e.FailCount <= maxFail && !IsEventBlacklisted(blacklistRules, e)).ToList();
                    // Uploadable entries have a FailCount of at most MaxRetryCount and match no
                    // rule. With MaxRetryCount 3, an entry at 3 failures is still sent and one at
                    // 4 is not.
                    if (uploadable.Count > 0)
                    {
                        // All uploadable entries share one batch ID, which is sent as the Uid
                        // header.
                        bool ok = _api.UploadBatch(batchId, uploadable);
                        if (ok)
                        {
                            // On success the rows are either deleted or only flagged as uploaded,
                            // depending on DeleteUploadedImmediately.
                            if (cfg.DeleteUploadedImmediately)
                                _repo.DeleteByIds(tableName, uploadable.Select(e => e.UId));
                            else
                                _repo.MarkUploaded(tableName, uploadable.Select(e => e.UId));
                        }
                        else
                        {
                            // On failure the repository raises the fail counts and receives
                            // MaxRetryCount as its limit.
                            _repo.IncrementFailCountAndMarkIfExceeded(tableName, uploadable.Select(e => e.UId), cfg.MaxRetryCount);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the timer keeps scheduling later runs.
                    Console.WriteLine($"[TraceLogBackgroundUploadService] ProcessUpload 异常: {ex.Message}");
                    Console.WriteLine($"[TraceLogBackgroundUploadService] 异常堆栈: {ex.StackTrace}");
                }
            }
            finally
            {
                // Clearing the flag whatever the outcome lets the next Tick schedule another
                // upload.
                Interlocked.Exchange(ref _processing, 0);
            }
        }

        private void ProcessCleanup(CancellationToken token)
        {
            try
            {
                try
                {
                    if (token != CancellationToken.None && token.IsCancellationRequested) return;

                    var cfg = TraceLogUploadConfig.Current;
                    if (cfg == null) return;

                    // Retention days are read from the current config on each run. The repository
                    // decides which tables count as expired.
                    _repo.CleanupExpiredTables(cfg.TableRetentionDays);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[TraceLogBackgroundUploadService] ProcessCleanup 异常: {ex.Message}");
                    Console.WriteLine($"[TraceLogBackgroundUploadService] 清理异常堆栈: {ex.StackTrace}");
                }
            }
            finally
            {
                // Clears the flag so the next CleanupTick can schedule a run.
                Interlocked.Exchange(ref _cleanupProcessing, 0);
            }
        }

        private static TimeSpan GetNextCleanupDueTime()
        {
            var now = DateTime.Now;
            // For example, at 22:30 the next local midnight is 00:00, so the due time is 1 h 30
            // min.
            var next = now.Date.AddDays(1);
            var due = next - now;
            // A gap that is not positive is replaced by one minute.
            if (due <= TimeSpan.Zero)
            {
                return TimeSpan.FromMinutes(1);
            }
            return due;
        }

        /// <summary>
        /// 判断事件是否在黑名单中
        /// </summary>
        private bool IsEventBlacklisted(IEnumerable<TraceEventBlacklistRule> blacklistRules, TraceLogEntry entry)
        {
            // Matches on the entry's event, device ID and version.
            return IsEventBlacklisted(blacklistRules, entry.Event, entry.DeviceId, entry.Version);
        }

        /// <summary>
        /// 判断事件是否在黑名单中
        /// </summary>
        private bool IsEventBlacklisted(
            IEnumerable<TraceEventBlacklistRule> blacklistRules,
            TraceEvent @event,
            string deviceId,
            string version)
        {
            // No rules, whether null or empty, means nothing is blacklisted.
            if (blacklistRules == null || !blacklistRules.Any()) return false;

            var eventName = @event.ToString();
            // One effective rule is enough, and the event is compared by its ToString name.
            return blacklistRules.Any(rule => rule.IsEffectiveFor(deviceId, version, eventName));
        }
    }
}
