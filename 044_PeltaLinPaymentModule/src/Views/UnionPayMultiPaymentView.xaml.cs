/*
 * Union pay page in a multi-payment flow that starts the payment as soon as the page loads, with
 * no input.
 */
using System.Windows;
using System.Windows.Controls;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 银联支付页面
    /// </summary>
    public partial class UnionPayMultiPaymentView : MultiPaymentPageBase
    {

        public UnionPayMultiPaymentView()
        {
            InitializeComponent();
        }

        protected override void OnPageLoaded()
        {
            CurrentPayment.PayAsync();
        }
    }
}
