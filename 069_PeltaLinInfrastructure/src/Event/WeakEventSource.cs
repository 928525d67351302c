#region `using` directives

using System;

#endregion

namespace PeltaLin.Infrastructure.Event
{
    #region WeakEventSource<TSource, TEventArgs>

    /// <summary>
    ///     Shared event source for one combination of source and event argument types.
    ///     A single instance is created lazily and raises the event that the
    ///     weak event manager forwards to its listeners.
    /// </summary>
    public class WeakEventSource<TSource, TEventArgs> where TEventArgs : EventArgs
    {
        #region access to current instances

        /// <summary>
        ///     Gets the current instance.
        /// </summary>
        /// <value>The current instance.</value>
        public static WeakEventSource<TSource, TEventArgs> Current
        {
            get
            {
                // The unlocked check is a fast path; the locked method repeats it so that only one
                // instance is ever stored.
                return current != null ? current : RetrieveOrCreateInstance();
            }
        }

        /// <summary>
        ///     Retrieves or creates an instance and registers it as the current instance.
        /// </summary>
        /// <returns>the instance of type = this type</returns>
        private static WeakEventSource<TSource, TEventArgs> RetrieveOrCreateInstance()
        {
            // The instance may be requested from several threads, so creation is locked.
            lock (asyncState)
            {
                // Checked again under the lock because another thread may have created the
                // instance after the unlocked check.
                if (current == null)
                {
                    current = new WeakEventSource<TSource, TEventArgs>();
                }
                return current;
            }
        }

        #endregion

        #region constructor/dtor

        /// <summary>
        ///     Initializes a new instance of the <see cref="WeakEventSource{TSource, TEventArgs}" /> class.
        /// </summary>
        private WeakEventSource()
        {
        }

        #endregion

        #region QPI events (aka proxies)

        /// <summary>
        ///     Occurs when the event has actually been sent from the event source.
        /// </summary>
        public event EventHandler<TEventArgs> OnEvent;

        /// <summary>
        ///     Raises the event.
        /// </summary>
        /// <param name="args">Arguments.</param>
        public void RaiseEvent(TEventArgs args)
        {
            // With no subscribers the event is a no-op; subscribers exist only while the manager
            // is listening.
            if (OnEvent != null)
                OnEvent.Invoke(this, args);
        }

        #endregion

        #region static data

        /// <summary>
        ///     The current instance.
        /// </summary>
        private static WeakEventSource<TSource, TEventArgs> current;

        /// <summary>
        ///     Lock for sharing between threads.
        /// </summary>
        private static readonly object asyncState = new object();

        #endregion
    }

    #endregion
}
