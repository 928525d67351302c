/*
 * Publishes, subscribes and unsubscribes handlers for an event type through the aggregator
 * returned by EventAggregatorFactory.GetInstance. Each call looks the event up on that aggregator
 * by its type, PubSubEvent<TArgs>, so publishers and handlers meet on whatever event the
 * aggregator holds for that TArgs.
 */
using System;
using PeltaLin.Core;

namespace PeltaLin.Domain.Events
{
    public static class EventExtensions
    {
        public static void RaiseEvent<TArgs>(this PubSubEvent<TArgs> source, TArgs args)
        {
            // The event is fetched from the aggregator by type rather than taken from the instance
            // being extended, so publishing reaches handlers added through AddEventHandler for the
            // same TArgs.
            var eventAggregator = EventAggregatorFactory.GetInstance();
            var applicationEvent = eventAggregator.GetEvent<PubSubEvent<TArgs>>();
            applicationEvent.Publish(args);
        }

        public static SubscriptionToken AddEventHandler<TArgs>(this PubSubEvent<TArgs> source, Action<TArgs> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            // Overload for callers that need no filter: it forwards to the filtered version with
            // null for the filter.
            return AddEventHandler(source, action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public static SubscriptionToken AddEventHandler<TArgs>(this PubSubEvent<TArgs> source, Action<TArgs> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TArgs> filter)
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            var applicationEvent = eventAggregator.GetEvent<PubSubEvent<TArgs>>();
            // The token returned here comes straight from Subscribe, while RemoveEventHandler
            // identifies the subscription by its action delegate instead.
            return applicationEvent.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }

        public static void RemoveEventHandler<TArgs>(this PubSubEvent<TArgs> source, Action<TArgs> action)
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            var applicationEvent = eventAggregator.GetEvent<PubSubEvent<TArgs>>();
            // Removal matches on the action delegate, so callers must pass the same delegate they
            // gave to AddEventHandler.
            applicationEvent.Unsubscribe(action);
        }
    }
}
