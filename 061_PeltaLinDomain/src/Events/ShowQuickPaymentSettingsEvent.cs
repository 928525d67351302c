/*
 * Requests the quick-payment settings window through a lazily created shared event; the args can
 * be created with or without a window-owner handle.
 */
using System;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class ShowQuickPaymentSettingsEvent : BaseEvent<ShowQuickPaymentSettingsEventArgs>
    {
        private static ShowQuickPaymentSettingsEvent current;
        public static ShowQuickPaymentSettingsEvent Current
        {
            get
            {
                if (current == null)
                {
                    current = new ShowQuickPaymentSettingsEvent();
                }

                return current;
            }
        }
    }

    public class ShowQuickPaymentSettingsEventArgs : BaseWindowOwner
    {
        public ShowQuickPaymentSettingsEventArgs() : base() { }
        /// <summary>
        /// Passes the native owner handle to BaseWindowOwner; the parameterless form calls the base
        /// default instead.
        /// </summary>
        public ShowQuickPaymentSettingsEventArgs(IntPtr owner) : base(owner) { }
    }
}
