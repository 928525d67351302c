/*
 * Represents one subscriber to a typed event. `GetExecutionStrategy` reads the action and filter
 * back from their references and returns null if either has been collected, so the event drops
 * this subscription. The returned action casts the payload, applies the filter, and then runs the
 * action on the publisher thread, the captured context, or a pool task, depending on
 * `_threadOption`.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Core
{
    /// <summary>
    /// A subscription whose action and filter are held by delegate references; it runs the action
    /// on the thread its ThreadOption names.
    /// </summary>
    internal class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;
        private readonly IDelegateReference _filterReference;
        private readonly ThreadOption _threadOption;
        /// <summary>
        /// Set from `EventBase.GetContext`, which throws for `UIThread` when there is no context,
        /// so it is non-null whenever the option is `UIThread`.
        /// </summary>
        private readonly SynchronizationContext _context;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, ThreadOption threadOption, SynchronizationContext context)
        {
            _actionReference = actionReference;
            _filterReference = filterReference;
            _threadOption = threadOption;
            _context = context;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// Whether this subscription runs the given subscriber.
        /// </summary>
        public bool Matches(Delegate subscriber)
        {
            // Only the two reference kinds that expose `TargetEquals` can match; any other
            // reference kind never matches.
            if (_actionReference is DelegateReference reference)
                return reference.TargetEquals(subscriber);
            return _actionReference is ActionDelegateReference adapter && adapter.TargetEquals(subscriber);
        }

        /// <summary>
        /// Returns null once the subscriber has been collected, so the event drops it.
        /// </summary>
        public Action<object[]> GetExecutionStrategy()
        {
            // Reading `Target` may build a new delegate; null means the subscriber was collected
            // or is not an `Action<TPayload>`.
            var action = _actionReference.Target as Action<TPayload>;
            if (action == null)
                return null;
            Predicate<TPayload> filter = null;
            if (_filterReference != null)
            {
                filter = _filterReference.Target as Predicate<TPayload>;
                // A collected filter drops the whole subscription, even though the action is still
                // alive.
                if (filter == null)
                    return null;
            }
            return arguments =>
            {
                // A missing or null first argument gives `default(TPayload)`, so `Publish()` with
                // no arguments passes null to an `EventSubscription<object>`.
                TPayload payload = default(TPayload);
                if (arguments != null && arguments.Length > 0 && arguments[0] != null)
                    payload = (TPayload)arguments[0];
                if (filter != null && !filter(payload))
                    return;
                switch (_threadOption)
                {
                    case ThreadOption.UIThread:
                        // Posts without waiting, so the action runs after the publish has
                        // returned, and its exceptions do not reach the publisher's catch.
                        _context.Post(_ => action(payload), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        // Fire and forget; exceptions thrown in the task are not seen by
                        // `InternalPublish`.
                        Task.Run(() => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            };
        }
    }
}
