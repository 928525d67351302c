using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace PeltaLin.Infrastructure.Threading
{
    /// <summary>
    /// Runs work on the UI thread, and creates background threads, optionally kept under a name so
    /// that only one runs per name.
    /// </summary>
    public static class ThreadManager
    {
        private static readonly Dictionary<string, Thread> namedThreads = new Dictionary<string, Thread>();

        private static Dispatcher UiDispatcher => System.Windows.Application.Current?.Dispatcher;

        /// <summary>
        /// Runs the action on the UI thread: waits for it when wait is true, else queues it and
        /// returns. It runs at once on the calling thread when that is the UI thread or there is no
        /// application.
        /// </summary>
        public static void OnUiThread(Action action, bool wait = true, DispatcherPriority dispatcherPriority = DispatcherPriority.Normal)
        {
            Dispatcher dispatcher = UiDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else if (wait)
            {
                dispatcher.Invoke(action, dispatcherPriority);
            }
            else
            {
                dispatcher.BeginInvoke(action, dispatcherPriority);
            }
        }

        /// <summary>
        /// Runs the function on the UI thread and returns its result; wait is always honoured as
        /// true, since the result is needed.
        /// </summary>
        public static T OnUiThread<T>(Func<T> func, bool wait = true, DispatcherPriority dispatcherPriority = DispatcherPriority.Normal)
        {
            Dispatcher dispatcher = UiDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return func();
            }
            return dispatcher.Invoke(func, dispatcherPriority);
        }

        /// <summary>
        /// A background thread, not started. With a loopId it is kept under that name until it
        /// ends or Exit is called.
        /// </summary>
        public static Thread CreateBackgroundThread(ParameterizedThreadStart start, ThreadPriority threadPriority = ThreadPriority.Normal, string loopId = null)
        {
            Thread thread = null;
            thread = new Thread(state =>
            {
                try
                {
                    start(state);
                }
                finally
                {
                    if (loopId != null)
                    {
                        lock (namedThreads)
                        {
                            if (namedThreads.TryGetValue(loopId, out Thread current) && current == thread)
                            {
                                namedThreads.Remove(loopId);
                            }
                        }
                    }
                }
            });
            thread.IsBackground = true;
            thread.Priority = threadPriority;
            if (loopId != null)
            {
                thread.Name = loopId;
                lock (namedThreads)
                {
                    namedThreads[loopId] = thread;
                }
            }
            return thread;
        }

        public static bool ContainsBackgroundThread(string loopId)
        {
            lock (namedThreads)
            {
                return namedThreads.ContainsKey(loopId);
            }
        }

        /// <summary>
        /// Stops the thread kept under the name, if any.
        /// </summary>
        public static void Exit(string loopId)
        {
            Thread thread;
            lock (namedThreads)
            {
                if (!namedThreads.TryGetValue(loopId, out thread))
                {
                    return;
                }
                namedThreads.Remove(loopId);
            }
            if (thread.IsAlive && thread != Thread.CurrentThread)
            {
                thread.Abort();
            }
        }
    }
}
