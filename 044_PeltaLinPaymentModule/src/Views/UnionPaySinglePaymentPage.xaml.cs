/*
 * Single-payment page that starts paying as soon as it loads, without calling the base load
 * handling or asking for any input.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Windows.Markup;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 银联单一支付页面
    /// </summary>
    public partial class UnionPaySinglePaymentPage : SinglePaymentPageBase
    {
        public UnionPaySinglePaymentPage()
        {
            InitializeComponent();
        }

        protected override void OnPageLoaded()
        {
            CurrentPayment.PayAsync();
        }
    }
}
