using System;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// An ad place of the payment page (its id, e.g. 10005 for the payment method list): opening the
    /// ad's web page, owned by the window the place picks. Held in no part: written from
    /// AdMorePaymentListViewModel, which passes its page and id and decides the owner in
    /// OnOpenAdWebPage.
    /// </summary>
    public abstract class AdViewModel : Bindable
    {
        protected AdViewModel(PaymentPageViewModel paymentPageViewModel, int adId)
        {
            PaymentPageViewModel = paymentPageViewModel ?? throw new ArgumentNullException(nameof(paymentPageViewModel));
            AdId = adId;
        }

        public PaymentPageViewModel PaymentPageViewModel { get; }

        /// <summary>The ad place's id.</summary>
        public int AdId { get; }

        /// <summary>Opens the ad's web page; an ad without an address opens nothing.</summary>
        public void OpenAdWebPage(string url, double contentWidth, double contentHeight, PeltaLinWindowStartupLocation browserStartupLocation)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            OnOpenAdWebPage(url, contentWidth, contentHeight, browserStartupLocation);
        }

        protected abstract void OnOpenAdWebPage(string url, double contentWidth, double contentHeight, PeltaLinWindowStartupLocation browserStartupLocation);
    }
}
