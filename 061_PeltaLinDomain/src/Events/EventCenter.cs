/*
 * Process-wide hub for connection and logout notifications. One lazily created instance stores the
 * handlers for API-online, API-offline and cashier-logout in an EventHandlerList, each under its
 * own static key object. The On... methods read the combined delegate for their key and invoke it,
 * and do nothing when no handler is registered. The online and offline raisers are internal, so
 * only code in this assembly can fire them, while logout can be raised from anywhere.
 */
using System;
using System.ComponentModel;

namespace PeltaLin.Domain.Events
{
    public class EventCenter : Component
    {
        private static EventCenter current;


        /// <summary>
        /// 当前事件中心
        /// </summary>
        public static EventCenter Current
        {
            get
            {
                // The lock lets concurrent first reads create only one instance; later reads still
                // take the lock before returning.
                lock (syncState)
                {
                    if (current == null)
                    {
                        current = new EventCenter();
                    }
                }
                return current;
            }
        }
        public event EventHandler ApiOnline
        {
            add { listEventDelegates.AddHandler(apiOnlineEventKey, value); }
            remove { listEventDelegates.RemoveHandler(apiOnlineEventKey, value); }
        }

        public event EventHandler ApiOffline
        {
            add { listEventDelegates.AddHandler(apiOfflineEventKey, value); }
            remove { listEventDelegates.RemoveHandler(apiOfflineEventKey, value); }
        }
        public delegate void HandledEventHandler(object sender, HandledEventArgs e);

        public event HandledEventHandler CashierLogout
        {
            add
            {
                listEventDelegates.AddHandler(cashierLogoutEventKey, value);
            }
            remove { listEventDelegates.RemoveHandler(cashierLogoutEventKey, value); }
        }
        /// <summary>
        /// Handlers receive the caller's own HandledEventArgs object, so the caller can read any
        /// Handled flag they set once this call returns.
        /// </summary>
        public void OnCashierLogout(HandledEventArgs e)
        {
            HandledEventHandler handler = (HandledEventHandler)listEventDelegates[cashierLogoutEventKey];
            handler?.Invoke(this, e);
        }
        private static readonly object syncState = new object();
        private static readonly object apiOnlineEventKey = new object();
        private static readonly object apiOfflineEventKey = new object();
        protected EventHandlerList listEventDelegates = new EventHandlerList();
        private static readonly object cashierLogoutEventKey = new object();
        internal void OnApiOffline()
        {
            EventHandler handler = (EventHandler)listEventDelegates[apiOfflineEventKey];
            handler?.Invoke(this, EventArgs.Empty);
        }
        internal void OnApiOnline()
        {
            EventHandler handler = (EventHandler)listEventDelegates[apiOnlineEventKey];
            handler?.Invoke(this, EventArgs.Empty);
        }
    }
}
