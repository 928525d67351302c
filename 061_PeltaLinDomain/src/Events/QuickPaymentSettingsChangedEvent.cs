/*
 * Announces a change to quick-payment settings through a lazily created shared event whose args
 * carry only BaseWindowOwner data.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class QuickPaymentSettingsChangedEvent : BaseEvent<QuickPaymentSettingsChangedEventArgs>
    {
        private static QuickPaymentSettingsChangedEvent current;
        public static QuickPaymentSettingsChangedEvent Current
        {
            get
            {
                // Builds the single instance on first read and returns it afterwards.
                if (current == null)
                {
                    current = new QuickPaymentSettingsChangedEvent();
                }

                return current;
            }
        }
    }

    public class QuickPaymentSettingsChangedEventArgs: BaseWindowOwner
    {
    }
}
