/*
 * Dialog bound to a RepayCheckViewModel for picking sub-subjects. Confirming makes ShowDialog
 * return true, but only when the total refund amount is positive.
 */
using System.Windows;
using PeltaLin.TicketChargeModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// SelectSubSubjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectSubSubjectWindow : WindowEx
    {
        public SelectSubSubjectWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 挂账还款界面【尾差选择子账本窗口】
        /// 【挂账订单】：Windows.UIKit-》TicketChargeModule-》SelectSubSubjectWindow 
        /// </summary>
        /// <param name="viewModel"></param>
        public SelectSubSubjectWindow(RepayCheckViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Cancel: ShowDialog returns false.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // A total of 0 or less shows a message and keeps the dialog open; without a
            // RepayCheckViewModel as DataContext the check is skipped and confirm succeeds.
            if (this.DataContext is RepayCheckViewModel && (this.DataContext as RepayCheckViewModel).TotalRefundAmount <= 0)
            {
                UIKit.Controls.MessageBox.Show(Window.GetWindow(this), "还款金额有误，请重新选择！", "系统消息");
                return;
            }
            DialogResult = true;
            this.Close();
        }
    }
}
