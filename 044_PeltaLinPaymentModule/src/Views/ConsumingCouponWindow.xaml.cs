/*
 * Window that ignores ordinary close requests: OnClosing cancels every close until ForcedClose
 * sets _internalClose. That flag is never cleared, so after ForcedClose any close goes through.
 */
using System.ComponentModel;

using System.Windows;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ConsumingCouponWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumingCouponWindow : Window
    {
        public ConsumingCouponWindow()
        {
            InitializeComponent();
        }
        private bool _internalClose;

        public void ForcedClose()
        {
            _internalClose = true;
            this.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = !_internalClose;
        }
    }
}
