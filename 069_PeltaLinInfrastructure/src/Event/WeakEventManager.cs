#region `using` directives

using System;
using System.Windows;

#endregion

namespace PeltaLin.Infrastructure.Event
{
    #region WeakEventManager<TSource, TEventArgs>

    /// <summary>
    ///     Implements a weak event manager (based on `WeakEventManager<TSource, TEventArgs>`) that does not require
    ///     strongly-typed registration and un-registration.
    /// </summary>
    /// <typeparam name="TSource">The type of the object firing the events.</typeparam>
    /// <typeparam name="TEventArgs">The type of the `EventArgs` fired by the events.</typeparam>
    public class WeakEventManager<TSource, TEventArgs> : WeakEventManager where TEventArgs : EventArgs
    {
        #region AddHandler

        /// <summary>
        ///     Adds a weak event handler.
        ///     If the same event handler weakened and event source are passed in more than once, the event handling code will
        ///     only be hooked up once, but ProtectedRemoveListener will need to be called once for each time that
        ///     ProtectedAddListener was called.
        /// </summary>
        /// <param name="handler">Event handler.</param>
        public static void AddHandler(EventHandler<TEventArgs> handler)
        {
            // The handler is wrapped in a new listener on each call, so adding the same delegate
            // twice gives two separate listeners.
            var listener = new WeakEventListener<TSource, TEventArgs>(handler);
            AddHandler(listener);
        }

        public static void AddHandler(WeakEventListener<TSource, TEventArgs> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");

            // All handlers added this way share the single source for this type pair, so they
            // receive every event raised through WeakEventSource<TSource, TEventArgs>.Current.
            CurrentManager.ProtectedAddListener(WeakEventSource<TSource, TEventArgs>.Current, handler);
        }

        /// <summary>
        ///     Adds a weak event handler for the specified source.
        ///     If the same event handler weakened and event source are passed in more than once, the event handling code will
        ///     only be hooked up once, but ProtectedRemoveListener will need to be called once for each time that
        ///     ProtectedAddListener was called.
        /// </summary>
        /// <param name="source">Event source.</param>
        /// <param name="handler">Event handler.</param>
        public static void AddHandler(WeakEventSource<TSource, TEventArgs> source,
            WeakEventListener<TSource, TEventArgs> handler)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (handler == null)
                throw new ArgumentNullException("handler");

            CurrentManager.ProtectedAddListener(source, handler);
        }

        #endregion

        #region RemoveHandler

        /// <summary>
        ///     RemoveHandler: Unhooks from the event.
        /// </summary>
        /// <param name="source">Event source.</param>
        /// <param name="handler">Event handler.</param>
        public static void RemoveHandler(WeakEventSource<TSource, TEventArgs> source,
            WeakEventListener<TSource, TEventArgs> handler)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (handler == null)
                throw new ArgumentNullException("handler");

            CurrentManager.ProtectedRemoveListener(source, handler);
        }

        #endregion

        #region CurrentManager

        /// <summary>
        ///     Gets the current manager for this kind of weak event manager, without generating a warning caused by using
        ///     GetType instead of typeof.
        /// </summary>
        /// <value>The current manager.</value>
        private static WeakEventManager<TSource, TEventArgs> CurrentManager
        {
            get
            {
                // One manager exists per closed generic type, so each source and argument type
                // pair has its own manager and listener lists.
                var managerType = typeof(WeakEventManager<TSource, TEventArgs>);
                var result = (WeakEventManager<TSource, TEventArgs>)GetCurrentManager(managerType);

                // If there's no current instance of this manager, create a new one and save it.
                if (result == null)
                {
                    // Created lazily on first use and registered with the WPF manager table, so
                    // later calls reuse the same instance.
                    result = new WeakEventManager<TSource, TEventArgs>();
                    SetCurrentManager(managerType, result);
                }

                return result;
            }
        }

        #endregion

        #region protected abstract methods

        /// <summary>
        ///     Starts listening when the first event handler is added.
        /// </summary>
        protected override void StartListening(object source)
        {
            // The base class calls this only for sources passed to ProtectedAddListener, which
            // here are always WeakEventSource instances, so the cast holds.
            var typedSource = (WeakEventSource<TSource, TEventArgs>)source;
            // The manager subscribes strongly to the source once; listeners stay weak behind it.
            typedSource.OnEvent += TypedSource_OnEvent;
        }

        /// <summary>
        ///     Stops listening when the last event handler is removed.
        /// </summary>
        protected override void StopListening(object source)
        {
            var typedSource = (WeakEventSource<TSource, TEventArgs>)source;
            // Must remove the same handler that StartListening added, or the source keeps a
            // reference to the manager.
            typedSource.OnEvent -= TypedSource_OnEvent;
        }

        #endregion

        #region private handlers

        private void TypedSource_OnEvent(object sender, TEventArgs e)
        {
            // DeliverEvent passes the event to every live listener registered for this sender.
            DeliverEvent(sender, e);
        }

        #endregion
    }

    #endregion
}
