/*
 * Offers typed subscribe, publish and unsubscribe calls over `EventBase`, one version with no
 * payload and one carrying `TPayload`. Subscribing wraps the handler (and any filter) in delegate
 * references and adds an `EventSubscription`. Unsubscribing by delegate searches for the first
 * matching subscription and removes it by its token.
 */
using System;

namespace PeltaLin.Core
{
    /// <summary>
    /// An event that carries no payload.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            var reference = new DelegateReference(action, keepSubscriberReferenceAlive);
            // `GetContext` runs before anything is added, so a `UIThread` request with no context
            // throws and leaves no subscription behind.
            var subscription = new EventSubscription<object>(new ActionDelegateReference(reference), null, threadOption, GetContext(threadOption));
            return InternalSubscribe(subscription);
        }

        public void Publish()
        {
            // Publishes with no arguments, so each handler's payload is the default value.
            InternalPublish();
        }

        public void Unsubscribe(Action action)
        {
            // Removes only the first matching subscription; an action subscribed twice needs two
            // calls.
            var subscription = Find(s => s is EventSubscription<object> e && e.Matches(action));
            if (subscription != null)
                Unsubscribe(subscription.SubscriptionToken);
        }
    }

    /// <summary>
    /// An event that carries a payload of type TPayload.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            var actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            // The filter is held just as strongly or weakly as the action; if a weakly held filter
            // is collected, the subscription is dropped.
            var filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            var subscription = new EventSubscription<TPayload>(actionReference, filterReference, threadOption, GetContext(threadOption));
            return InternalSubscribe(subscription);
        }

        public virtual void Publish(TPayload payload)
        {
            // The payload is boxed into the argument array and cast back to `TPayload` in each
            // subscription.
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            var subscription = Find(s => s is EventSubscription<TPayload> e && e.Matches(subscriber));
            if (subscription != null)
                Unsubscribe(subscription.SubscriptionToken);
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            // Uses the same matching as `Unsubscribe`, so a weak subscriber that has been
            // collected is no longer found.
            return Find(s => s is EventSubscription<TPayload> e && e.Matches(subscriber)) != null;
        }
    }
}
