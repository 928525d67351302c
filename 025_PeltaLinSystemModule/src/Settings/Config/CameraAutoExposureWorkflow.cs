/*
 * Runs one camera auto-exposure read or write between a start and a stop call, retrying for a
 * bounded time and folding every outcome into a CameraAutoExposureResult instead of throwing.
 * Query and Set both go through Execute and differ only in the operation and the success test: a
 * read succeeds on 0 or 1, a write only on 1. Execute calls start, then repeats the operation
 * while it returns CameraNotStarted and the time budget lasts, sleeping between tries. Any other
 * failing value ends the loop at once. An exception goes to Error, and a stop failure goes
 * separately to CleanupError.
 */
using System;
using System.Threading;

namespace PeltaLin.SystemModule.Settings.Config
{
    internal sealed class CameraAutoExposureResult
    {
        public bool IsSuccess { get; set; }
        public int Value { get; set; }
        public Exception Error { get; set; }
        public Exception CleanupError { get; set; }
    }

    internal sealed class CameraAutoExposureWorkflow
    {
        /// <summary>
        /// Only this return value makes Execute retry; every other non-success value is final.
        /// </summary>
        private const int CameraNotStarted = -2;

        private readonly Action start;
        private readonly Func<int> getAutoExposureValue;
        private readonly Func<int, int> setAutoExposureValue;
        private readonly Action stop;
        private readonly int timeoutMilliseconds;
        private readonly int retryIntervalMilliseconds;
        private readonly Func<int> getTickCount;
        private readonly Action<int> sleep;

        /// <summary>
        /// Uses no-op start and stop, a 3000 ms budget, 100 ms between tries, Environment.TickCount
        /// and Thread.Sleep.
        /// </summary>
        public CameraAutoExposureWorkflow(Func<int> getAutoExposureValue, Func<int, int> setAutoExposureValue)
            : this(() => { }, getAutoExposureValue, setAutoExposureValue, () => { }, 3000, 100, () => Environment.TickCount, Thread.Sleep)
        {
        }

        public CameraAutoExposureWorkflow(
            Action start,
            Func<int> getAutoExposureValue,
            Func<int, int> setAutoExposureValue,
            Action stop)
            : this(start, getAutoExposureValue, setAutoExposureValue, stop, 3000, 100, () => Environment.TickCount, Thread.Sleep)
        {
        }

        /// <summary>
        /// The clock and sleep are injected so timing can be driven without real waits; timeout and
        /// interval are stored as given.
        /// </summary>
        internal CameraAutoExposureWorkflow(
            Action start,
            Func<int> getAutoExposureValue,
            Func<int, int> setAutoExposureValue,
            Action stop,
            int timeoutMilliseconds,
            int retryIntervalMilliseconds,
            Func<int> getTickCount,
            Action<int> sleep)
        {
            if (start == null) throw new ArgumentNullException("start");
            if (getAutoExposureValue == null) throw new ArgumentNullException("getAutoExposureValue");
            if (setAutoExposureValue == null) throw new ArgumentNullException("setAutoExposureValue");
            if (stop == null) throw new ArgumentNullException("stop");
            if (getTickCount == null) throw new ArgumentNullException("getTickCount");
            if (sleep == null) throw new ArgumentNullException("sleep");
            this.start = start;
            this.getAutoExposureValue = getAutoExposureValue;
            this.setAutoExposureValue = setAutoExposureValue;
            this.stop = stop;
            this.timeoutMilliseconds = timeoutMilliseconds;
            this.retryIntervalMilliseconds = retryIntervalMilliseconds;
            this.getTickCount = getTickCount;
            this.sleep = sleep;
        }

        public CameraAutoExposureResult Query()
        {
            return Execute(getAutoExposureValue, value => value == 0 || value == 1);
        }

        public CameraAutoExposureResult Set(int value)
        {
            return Execute(() => setAutoExposureValue(value), result => result == 1);
        }

        private CameraAutoExposureResult Execute(Func<int> operation, Func<int, bool> isSuccess)
        {
            // If start or the first operation throws, Value keeps this initial -1000.
            var result = new CameraAutoExposureResult { Value = -1000 };
            var startedTickCount = getTickCount();
            var firstAttempt = true;
            // Set only after start returns, so the finally block can tell whether stop is owed.
            var startCalled = false;

            try
            {
                start();
                startCalled = true;

                // The firstAttempt flag guarantees one try even with a zero or negative timeout.
                // The unchecked subtraction survives TickCount wrapping: a start of int.MaxValue -
                // 10 and a current int.MinValue + 20 give an elapsed time of 31.
                while (firstAttempt ||
                       unchecked(getTickCount() - startedTickCount) < timeoutMilliseconds)
                {
                    firstAttempt = false;
                    result.Value = operation();
                    if (isSuccess(result.Value))
                    {
                        result.IsSuccess = true;
                        break;
                    }

                    if (result.Value != CameraNotStarted)
                    {
                        break;
                    }

                    // This holds elapsed time, and the budget is what remains of the timeout. With
                    // 3000 ms and 2950 elapsed, the next sleep is min(100, 50) = 50, so the loop
                    // ends near the deadline instead of overshooting it.
                    var remainingNow = unchecked(getTickCount() - startedTickCount);
                    var remainingBudget = timeoutMilliseconds - remainingNow;
                    if (remainingBudget <= 0)
                    {
                        break;
                    }

                    sleep(Math.Min(retryIntervalMilliseconds, remainingBudget));
                }
            }
            catch (Exception error)
            {
                result.Error = error;
            }
            finally
            {
                // When start threw, stop is skipped, and a stop exception never hides the main
                // Error.
                if (startCalled)
                {
                    try
                    {
                        stop();
                    }
                    catch (Exception cleanupError)
                    {
                        result.CleanupError = cleanupError;
                    }
                }
            }

            return result;
        }
    }
}
