using System;

namespace PeltaLin.Infrastructure.Data
{
    /// <summary>
    /// The context of one call on one thread, carrying its trace id. A context exists only inside
    /// Open, on the thread that called it; elsewhere current is null. A new thread does not inherit
    /// it, so a trace id is carried over by hand (SetTraceId).
    /// </summary>
    public sealed class CallStackContext
    {
        [ThreadStatic]
        private static CallStackContext currentContext;

        private string traceId;

        private CallStackContext()
        {
        }

        public static CallStackContext current
        {
            get { return currentContext; }
        }

        /// <summary>
        /// Runs action inside a new context; the context open before (if any) is current again
        /// afterwards, also when action throws.
        /// </summary>
        public static void Open(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            CallStackContext previous = currentContext;
            currentContext = new CallStackContext();
            try
            {
                action();
            }
            finally
            {
                currentContext = previous;
            }
        }

        /// <summary>
        /// The trace id of this context, made (a new unique id) on the first call when none is set.
        /// </summary>
        public string GetTraceIdWithInit()
        {
            if (string.IsNullOrEmpty(traceId))
            {
                traceId = UIdGenerator.CreateNew().ToString();
            }
            return traceId;
        }

        public void SetTraceId(string traceId)
        {
            this.traceId = traceId;
        }
    }
}
