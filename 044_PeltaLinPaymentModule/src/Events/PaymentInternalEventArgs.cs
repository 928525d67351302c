/*
 * Holds a helper that publishes payment-module events through the shared event aggregator, plus
 * event types for opening payment settings and for a multi-payment hint, and arguments for
 * switching between payment and refund mode.
 */
using PeltaLin.Core;

namespace PeltaLin.PaymentModule.Events
{
    internal class InternalEventManager
    {
        /// <summary>
        /// Resolves the event by its type from the single aggregator instance and publishes the
        /// payload to every subscriber of that type.
        /// </summary>
        internal static void GlobalPublish<TEventType, TPayload>(TPayload args) where TEventType : PubSubEvent<TPayload>, new()
        {
            EventAggregatorFactory.GetInstance().GetEvent<TEventType>().Publish(args);
        }
    }

    internal class ShowPaymentSettingsViewEvent : PubSubEvent
    {
    }

    internal class ModeChangedEventArgs : System.EventArgs
    {
        public bool IsPaymentMode { get; private set; }

        /// <summary>
        /// Derived rather than stored, so the two flags are always opposite.
        /// </summary>
        public bool IsRefundMode => !this.IsPaymentMode;

        internal ModeChangedEventArgs(bool isPaymentMode)
        {
            this.IsPaymentMode = isPaymentMode;
        }
    }

    internal class ShowEnableMultiPaymentHintEvent : PubSubEvent
    {
    }   
}
