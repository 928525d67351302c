/*
 * Gives out one shared instance per event type, created on first request and linked back to this
 * aggregator. Subscriber exceptions from publishing come back here through
 * `RaiseUnhandledException` and are logged.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.Core
{
    /// <summary>
    /// Hands out one instance of each event type. Subscriber exceptions raised while publishing are
    /// logged.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        /// <summary>
        /// Captured on the thread that builds the aggregator; it is null when that thread has no
        /// synchronization context.
        /// </summary>
        private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { Aggregator = this };
                    _events[typeof(TEventType)] = existing;
                }
                // Fills in the context on each request until one is known, falling back to the
                // calling thread's context when the aggregator captured none.
                if (existing.SynchronizationContext == null)
                    existing.SynchronizationContext = _syncContext ?? SynchronizationContext.Current;
                return (TEventType)existing;
            }
        }

        public void RaiseUnhandledException(EventBase eventBase, EventUnhandledExceptionEventArgs arg)
        {
            // The logger may come back null, and then the exception is dropped without being
            // logged.
            var logger = InstanceFactory.GetObject<ILogger>(null, true);
            logger?.Error("Event " + eventBase.GetType().Name + " subscriber threw an unhandled exception.", arg.Exception);
        }
    }
}
