/*
 * Hosts a refund process and cancels any close while the IRefundProcess given to SetData reports
 * that the process cannot be exited. Before SetData is called, or when it is given null, closing
 * is not blocked.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// RefundProcessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RefundProcessWindow : Window
    {
        private IRefundProcess _refundProcess;
        public RefundProcessWindow()
        {
            InitializeComponent();
        }

        public void SetData(IRefundProcess refundProcess)
        {
            _refundProcess = refundProcess;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_refundProcess != null && !_refundProcess.CanExitRefundProcess)
            {
                e.Cancel = true;
            }
        }
    }
}
