/*
 * A sub-page that, once loaded, forbids closing and starts paying the current payment method.
 */
using System.Windows.Controls;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// CommonCouponMultiPaymentPage.xaml 的交互逻辑
    /// </summary>
    public partial class CommonCouponMultiPaymentPage : MultiPaymentPageBase
    {
        public CommonCouponMultiPaymentPage()
        {
            InitializeComponent();
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // Makes the host window refuse to close while this payment is paying.
            CanClosePage = false;
            CurrentPayment.PayAsync();
        }
    }
}
