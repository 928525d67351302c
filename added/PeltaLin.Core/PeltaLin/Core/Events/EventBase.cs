/*
 * Holds one event's subscriptions in a list locked on every access. A `Subscribe` method in a
 * derived class wraps the handler and calls `InternalSubscribe`, which gives back a token tied to
 * `Unsubscribe`. A publish first collects a runnable action from each live subscription while
 * holding the lock, then runs them after releasing it. `GetContext` checks the thread option when
 * a subscription is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PeltaLin.Core
{
    /// <summary>
    /// Keeps the subscriptions of one event and runs them when it is published.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        /// <summary>
        /// The context UIThread subscribers are called on.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        internal IEventAggregator Aggregator { get; set; }

        protected SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            // The token holds this event's `Unsubscribe`, so the token alone can remove the
            // subscription.
            eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        /// <summary>
        /// Drops collected subscribers, then runs the others. A subscriber that throws does not stop
        /// the rest: its exception goes to the aggregator.
        /// </summary>
        protected void InternalPublish(params object[] arguments)
        {
            var strategies = new List<Action<object[]>>();
            lock (_subscriptions)
            {
                // Walks backwards so that `RemoveAt` does not shift the entries still to be
                // visited; `Insert(0)` puts the actions back in subscription order. Example:
                // subscriptions A, B, C with B collected give the actions A, C and remove B.
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    var strategy = _subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                        _subscriptions.RemoveAt(i);
                    else
                        strategies.Insert(0, strategy);
                }
            }
            // Runs outside the lock, so a handler may subscribe or unsubscribe without
            // deadlocking; such changes apply from the next publish.
            foreach (var strategy in strategies)
            {
                try
                {
                    strategy(arguments);
                }
                catch (Exception ex)
                {
                    // With no aggregator the exception is rethrown, and the remaining subscribers
                    // are not run.
                    if (Aggregator == null)
                        throw;
                    Aggregator.RaiseUnhandledException(this, new EventUnhandledExceptionEventArgs(ex));
                }
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                // Removes every entry holding this token; an unknown or null token removes
                // nothing.
                _subscriptions.RemoveAll(s => s.SubscriptionToken == token);
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => s.SubscriptionToken == token);
            }
        }

        protected IEventSubscription Find(Func<IEventSubscription, bool> predicate)
        {
            lock (_subscriptions)
            {
                return _subscriptions.FirstOrDefault(predicate);
            }
        }

        protected SynchronizationContext GetContext(ThreadOption threadOption)
        {
            // Fails when the subscription is made, not when the event is published, if a UI-thread
            // subscriber has no context to post to.
            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
                throw new InvalidOperationException("To use the UIThread option, get the event on the UI thread.");
            return SynchronizationContext;
        }
    }
}
