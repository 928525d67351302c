/*
 * Window that lets the user pick a member for a scan-code order or skip the choice. SetPageData
 * supplies the view model, which is also the binding context, and must be called before either
 * button is clicked. Both buttons report the choice to the view model before closing; skipping
 * also writes an app log entry carrying the order number.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 【扫码出码界面：选择会员界面】
    /// </summary>
    public partial class ScanCodeMatchCustomerPage : WindowPage
    {
        private ScanCodeMatchCustomerViewModel _scanCodeMatchCustomerViewModel;

        /// <summary>【构造方法】</summary>
        public ScanCodeMatchCustomerPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(ScanCodeMatchCustomerViewModel scanCodeMatchCustomerViewModel)
        {
            _scanCodeMatchCustomerViewModel = scanCodeMatchCustomerViewModel;
            this.DataContext = _scanCodeMatchCustomerViewModel;
        }

        /// <summary>【确定】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            _scanCodeMatchCustomerViewModel.Confirm();
            CloseWindow();
        }

        /// <summary>【不选择会员，继续支付】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            _scanCodeMatchCustomerViewModel.Cancel();
            // The event ID also serves as the log title through its ToString; the message is
            // localized and filled with the order serial number from the view model's context.
            ObjectsContainer.GetObject<IAppLogRepository>().AddInfo((EventId)EventLogId.WorkflowScanCodeCancelMatchMember, ((EventId)EventLogId.WorkflowScanCodeCancelMatchMember).ToString(), string.Format(LocalizeExtensions.Localize("单号{0} 操作选择【不选择会员，继续支付】按钮", "PeltaLin.PaymentModule"), _scanCodeMatchCustomerViewModel.Context.GetOrderSN()), LogLevel.Normal);
            CloseWindow();
        }
    }
}
