using System;

namespace PeltaLin.Core
{
    /// <summary>
    /// Carries an exception a subscriber threw while an event was published.
    /// </summary>
    public class EventUnhandledExceptionEventArgs : EventArgs
    {
        public EventUnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
