/*
 * Interfaces for looking up events by type and for event subscriptions, which carry a token and
 * yield the action that runs the handler.
 */
using System;


using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();

        void RaiseUnhandledException(EventBase eventBase, EventUnhandledExceptionEventArgs arg);
    }

    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }
}
