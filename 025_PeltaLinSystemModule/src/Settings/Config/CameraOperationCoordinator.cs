/*
 * Runs at most one camera operation at a time on a thread-pool task, guarded by a one-shot timeout
 * timer. Under stateLock, state goes from Idle to Running when a call is accepted. Completion
 * returns it to Idle, but a timeout moves it to TimedOut, and no code here leaves that state, so
 * every later TryRun returns TimedOut. Each accepted run gets a fresh id in its OperationContext.
 * Execute and OnTimedOut both check that id under the lock, so only the first to arrive flips the
 * state and fires its callback; the other returns silently. Callback exceptions are routed to
 * callbackError.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.SystemModule.Settings.Config
{
    internal sealed class CameraOperationCoordinator
    {
        private const int StateIdle = 0;
        private const int StateRunning = 1;
        private const int StateTimedOut = 2;

        private readonly int timeoutMilliseconds;
        private readonly Action<Exception> callbackError;
        private readonly object stateLock = new object();
        private int state;
        private int nextOperationId;
        private int currentOperationId;

        /// <summary>
        /// The default error sink discards callback exceptions.
        /// </summary>
        public CameraOperationCoordinator(int timeoutMilliseconds)
            : this(timeoutMilliseconds, _ => { })
        {
        }

        public CameraOperationCoordinator(int timeoutMilliseconds, Action<Exception> callbackError)
        {
            if (timeoutMilliseconds <= 0) throw new ArgumentOutOfRangeException("timeoutMilliseconds");
            if (callbackError == null) throw new ArgumentNullException("callbackError");
            this.timeoutMilliseconds = timeoutMilliseconds;
            this.callbackError = callbackError;
        }

        public CameraOperationStartResult TryRun(
            Func<CameraAutoExposureResult> operation,
            Action<CameraAutoExposureResult> completed,
            Action timedOut)
        {
            return TryRun(operation, () => { }, completed, timedOut);
        }

        public CameraOperationStartResult TryRun(
            Func<CameraAutoExposureResult> operation,
            Action accepted,
            Action<CameraAutoExposureResult> completed,
            Action timedOut)
        {
            if (operation == null) throw new ArgumentNullException("operation");
            if (accepted == null) throw new ArgumentNullException("accepted");
            if (completed == null) throw new ArgumentNullException("completed");
            if (timedOut == null) throw new ArgumentNullException("timedOut");

            OperationContext context;
            lock (stateLock)
            {
                // A refused call returns at once, without invoking any of the callbacks.
                if (state == StateRunning) return CameraOperationStartResult.Busy;
                if (state == StateTimedOut) return CameraOperationStartResult.TimedOut;
                state = StateRunning;
                // The id lets late completions or timer firings from an earlier run be recognized
                // and ignored.
                currentOperationId = ++nextOperationId;
                context = new OperationContext(currentOperationId);
            }

            try
            {
                // Runs before the timer and task exist, so if it throws, nothing is left running.
                accepted();
                // A period of Timeout.Infinite makes the timer fire once, after
                // timeoutMilliseconds.
                context.TimeoutTimer = new Timer(_ => OnTimedOut(context, timedOut), null,
                    timeoutMilliseconds, Timeout.Infinite);
                Task.Factory.StartNew(() => Execute(context, operation, completed),
                    CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
                return CameraOperationStartResult.Started;
            }
            catch
            {
                // Disposes a timer that may already exist and resets the state only if this run
                // still owns it. The coordinator can then accept again before the exception is
                // rethrown.
                if (context.TimeoutTimer != null) context.TimeoutTimer.Dispose();
                lock (stateLock)
                {
                    if (state == StateRunning && currentOperationId == context.OperationId)
                        state = StateIdle;
                }
                throw;
            }
        }

        /// <summary>
        /// Carries the run id and its timer between TryRun, Execute and OnTimedOut.
        /// </summary>
        private sealed class OperationContext
        {
            public OperationContext(int operationId)
            {
                OperationId = operationId;
            }

            public int OperationId { get; private set; }
            public Timer TimeoutTimer { get; set; }
        }

        private void Execute(
            OperationContext context,
            Func<CameraAutoExposureResult> operation,
            Action<CameraAutoExposureResult> completed)
        {
            CameraAutoExposureResult result;
            try
            {
                result = operation();
            }
            catch (Exception error)
            {
                // An operation exception becomes a failed result, so completed still receives
                // something.
                result = new CameraAutoExposureResult { Error = error, Value = -1000 };
            }

            bool current;
            lock (stateLock)
            {
                // If the timeout won first, the state is already TimedOut and this result is
                // dropped without calling completed.
                current = state == StateRunning && currentOperationId == context.OperationId;
                if (current) state = StateIdle;
            }
            if (!current) return;

            // Disposed outside the lock; this stops a timer that has not fired yet.
            context.TimeoutTimer.Dispose();
            try
            {
                completed(result);
            }
            catch (Exception callbackException)
            {
                ReportCallbackError(callbackException);
            }
        }

        private void OnTimedOut(OperationContext context, Action timedOut)
        {
            bool current;
            lock (stateLock)
            {
                current = state == StateRunning && currentOperationId == context.OperationId;
                // TimedOut is permanent here, so a result that arrives later is never delivered.
                if (current) state = StateTimedOut;
            }
            if (!current) return;

            context.TimeoutTimer.Dispose();
            try
            {
                timedOut();
            }
            catch (Exception callbackException)
            {
                ReportCallbackError(callbackException);
            }
        }

        /// <summary>
        /// Swallows failures of the error sink itself, so that no callback path can throw out of
        /// the task or timer.
        /// </summary>
        private void ReportCallbackError(Exception exception)
        {
            try
            {
                callbackError(exception);
            }
            catch
            {
                // A failing error callback must not fault the background task.
            }
        }
    }
}
