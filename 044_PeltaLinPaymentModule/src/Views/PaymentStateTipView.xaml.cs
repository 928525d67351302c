/*
 * Control that shows a payment's state by binding to the PaymentViewModel given to SetData, and
 * runs its loading animation only while it is loaded.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentStateTipView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentStateTipView : UserControlEx
    {
        public PaymentStateTipView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            // Switched off again on unload so the animation does not keep processing.
            this.LoadingControl.IsProcessing = true;
        }

        protected override void OnUnloaded()
        {
            this.LoadingControl.IsProcessing = false;
        }

        public void SetData(PaymentViewModel paymentViewModel)
        {
            this.DataContext = paymentViewModel;
        }
    }
}
