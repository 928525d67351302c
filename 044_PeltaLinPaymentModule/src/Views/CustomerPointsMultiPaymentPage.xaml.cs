/*
 * Payment page that, on load, runs the base page-load logic first and then starts the current
 * payment with PayAsync, without waiting for or handling its result here.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 【客户积分分控支付页面：演示】
    /// </summary>
    public partial class CustomerPointsMultiPaymentPage : MultiPaymentPageBase
    {
        /// <summary>【构造】
        /// </summary>
        public CustomerPointsMultiPaymentPage()
        {
            InitializeComponent();
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            CurrentPayment.PayAsync();
        }
    }
}
