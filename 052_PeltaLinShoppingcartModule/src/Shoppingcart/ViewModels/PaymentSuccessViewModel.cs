/*
 * Holds the last successful payment for display and decides when its panel is visible.
 * SetPaymentSuccessInfo stores the info and skips a missing ticket and a repeat of the current
 * ticket. Refresh shows the panel only when info exists, the cart is empty and showLastAmount is
 * set. The print button appears when PrintAction is set, and PrintCommand invokes it. Setters
 * raise PropertyChanged only on a real change.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Core;
using System;
using System.ComponentModel;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels
{
    public class PaymentSuccessViewModel : INotifyPropertyChanged
    {
        private PaymentSuccessInfo paymentSuccessInfo;
        private bool isVisible = false;
        private Action printAction;

        public event PropertyChangedEventHandler PropertyChanged;

        public PaymentSuccessViewModel()
        {
            PrintCommand = new ActionCommand(() =>
            {
                if (PrintAction != null)
                    PrintAction();
            });
        }

        public PaymentSuccessInfo PaymentSuccessInfo
        {
            get { return paymentSuccessInfo; }
            private set
            {
                // Compares references, so a separate object for the same ticket would still
                // notify; SetPaymentSuccessInfo filters that case out beforehand.
                if (paymentSuccessInfo == value)
                    return;
                paymentSuccessInfo = value;
                NotifyPropertyChanged("PaymentSuccessInfo");
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            private set
            {
                if (isVisible == value)
                    return;
                isVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
        }

        public IViewCommand PrintCommand { get; private set; }

        public Action PrintAction
        {
            get { return printAction; }
            set
            {
                if (printAction == value)
                    return;
                printAction = value;
                NotifyPropertyChanged("PrintAction");
                // IsPrintVisible is derived from PrintAction, so bindings to it need their own
                // notification.
                NotifyPropertyChanged("IsPrintVisible");
            }
        }

        public bool IsPrintVisible
        {
            get { return PrintAction != null; }
        }

        public void SetPaymentSuccessInfo(PaymentSuccessInfo info)
        {
            // A TicketUid of 0 is treated as having no ticket, and the current info is kept.
            if (info == null || info.TicketUid == 0)
                return;
            // Setting ticket 1001 again keeps the existing object and raises no notification.
            if (PaymentSuccessInfo != null && PaymentSuccessInfo.TicketUid == info.TicketUid)
                return;
            PaymentSuccessInfo = info;
        }

        public void ResetPaymentSuccessInfo()
        {
            // PrintAction is left as it is; only Dispose clears it.
            PaymentSuccessInfo = null;
            IsVisible = false;
        }

        public void Refresh(bool hasItems, bool showLastAmount)
        {
            // With info set, hasItems false and showLastAmount true, the panel shows; adding an
            // item and refreshing hides it.
            IsVisible = PaymentSuccessInfo != null && !hasItems && showLastAmount;
        }

        public void Dispose()
        {
            PrintAction = null;
            ResetPaymentSuccessInfo();
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
