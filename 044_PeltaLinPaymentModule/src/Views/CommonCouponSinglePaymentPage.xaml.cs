/*
 * Coupon-style payment page that starts paying as soon as it loads and clears CanClosePage, so the
 * host window refuses to close while this payment is paying.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for CommonCouponSinglePaymentPage.xaml
    /// </summary>
    public partial class CommonCouponSinglePaymentPage : SinglePaymentPageBase
    {
        public CommonCouponSinglePaymentPage()
        {
            InitializeComponent();
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            CanClosePage = false;

            CurrentPayment.PayAsync();
        }
    }
}
