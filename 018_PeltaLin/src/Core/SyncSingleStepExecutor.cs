/*
 * Runs CallBack on a background task for each Execute, handing each run its own cancellation token
 * through the state object. With AutoCloseWithNewExecuteStep set, each new run first cancels the
 * previous one via Cannel.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Core
{
    public class SyncSingleStepExecutor
    {
        /// <summary>
        /// 创建新的执行单次操作时，将取消上一次操作
        /// </summary>
        public Boolean AutoCloseWithNewExecuteStep { get; set; }

        public Action<Object> CallBack { get; set; }

        internal CancellationTokenSource CancellationTokenSource { get; set; }

        object CancelSyncState = new object();

        private Thread Thread { get; set; }

        /// <summary>
        /// 执行一次操作
        /// </summary>
        /// <param name="state"></param>
        public void Execute(ISyncSingleStepExecutorToken state)
        {
            if (AutoCloseWithNewExecuteStep)
                Cannel();

            CancellationTokenSource = new CancellationTokenSource();

            CancellationToken token = CancellationTokenSource.Token;
            state.CancellationToken = token;
            Task.Factory.StartNew(() =>
                  {
                      // Cancellation before the task starts skips it via StartNew's token; this
                      // check covers cancellation after scheduling.
                      if (token.IsCancellationRequested)
                          return;

                      CallBack.Invoke(state);
                  }, token
              );
        }

        /// <summary>
        /// 取消上一次的操作
        /// </summary>
        public void Cannel()
        {
            lock (CancelSyncState)
            {
                // Nothing to cancel before the first Execute or right after a previous Cannel.
                if (CancellationTokenSource == null)
                    return;

                CancellationTokenSource.Cancel();
                // Clearing it makes a repeated Cannel a no-op.
                CancellationTokenSource = null;
            }
        }
    }
}
