/*
 * Runs CallBack on a background task for each Execute, giving every step its own
 * CancellationTokenSource. That source is kept in CancellationTokenSource until the step ends or
 * Cancel is called. With AutoCloseWithNewExecuteStep, starting a step cancels the previous one
 * first, so only the newest step is left uncancelled. Cancellation is cooperative: a step already
 * inside CallBack keeps running and must check the token it receives through its state object.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Core {
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// 异步单步执行器 上一个执行块会被取消
    /// </summary>
    public class AsyncSingleStepExecutor {

        /// <summary>
        /// Guards the swapping and disposal of CancellationTokenSource across Execute, Cancel and
        /// each step's cleanup.
        /// </summary>
        private object _syncLock = new object();

        private static readonly object _syncLogState = new object();

        /// <summary>
        /// Shared by all instances and resolved on the first error.
        /// </summary>
        private static ILogger _logger;

        public bool AutoCloseWithNewExecuteStep { get; set; }
        
        // ReSharper disable once InconsistentNaming
        public Action<object> CallBack { get; set; }

        internal CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// 执行异步任务
        /// </summary>
        /// <param name="state">执行状态</param>
        public void Execute(ISyncSingleStepExecutorToken state) {
            if (state == null)
                throw new ArgumentNullException(nameof(state));

            if (AutoCloseWithNewExecuteStep)
                Cancel();

            lock (this._syncLock) {
                var cancellationTokenSource = new CancellationTokenSource();
                this.CancellationTokenSource = cancellationTokenSource;
                var token = cancellationTokenSource.Token;
                // The token goes into the caller's state so CallBack can poll it.
                state.CancellationToken = token;
                Task.Factory.StartNew(() => {
                                            // Passing the token to StartNew and checking it here
                                            // both skip a step that was cancelled before it
                                            // started.
                                            if (token.IsCancellationRequested) return;
                                            try {
                                                this.CallBack?.Invoke(state);
                                            } catch (Exception ex) {
                                                this.WriteErrorLog("AsyncSingleStepExecutor执行异常: "+ex.Message, ex);
                                            } finally {
                                                lock (this._syncLock) {
                                                    // Only the step that still owns the current source
                                                    // clears it. A newer Execute may already have
                                                    // replaced the source, and disposing that one would
                                                    // break the newer step.
                                                    if(this.CancellationTokenSource != null && this.CancellationTokenSource == cancellationTokenSource) {
                                                        this.CancellationTokenSource.Dispose();
                                                        this.CancellationTokenSource = null;
                                                    }
                                                }
                                            }   
                                        }, token);
            }
        }

        /// <summary>
        /// 取消执行
        /// </summary>
        public void Cancel() {
            lock (this._syncLock) {
                // Because the source is nulled after cancelling, a second Cancel does nothing.
                if (this.CancellationTokenSource == null)
                    return;

                try {
                    if(this.CancellationTokenSource != null)
                        this.CancellationTokenSource.Cancel();
                } catch(Exception ex) {
                    this.WriteErrorLog("AsyncSingleStepExecutor取消异常: "+ex.Message, ex);
                } finally {
                    if (this.CancellationTokenSource != null) {
                        this.CancellationTokenSource.Dispose();
                        this.CancellationTokenSource = null;
                    }
                }
            }
        }

        #region 日志记录
        protected void WriteErrorLog(string msg, Exception ex) {
            if(_logger == null) {
                lock(_syncLogState) {
                    if(_logger == null) {
                        // Double-checked so the factory is queried only once; if it yields null,
                        // errors are silently dropped.
                        _logger = InstanceFactory.GetObject<ILogger>(null, true);
                    }
                }
            }

            if(_logger != null) {
                if(ex == null) {
                    _logger.Error(msg);
                }
                else {
                    _logger.Error(msg, ex);
                }
            }
        }
        #endregion
    }
}
