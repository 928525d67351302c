/*
 * Code-behind for the return-to-stock dialog, which expects an OrderEditorViewModel as its
 * DataContext. The remark button opens a RemarkView bound to that same view model. Confirm runs
 * the view model's check and then its commit step. It alerts the returned message and stops at the
 * first failure, or it shows a completion box and closes when both succeed.
 */
using System.Windows;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// BackToInventoryView.xaml 的交互逻辑
    /// </summary>
    public partial class BackToInventoryView : WindowPage
    {
        public BackToInventoryView()
        {
            InitializeComponent();
        }

        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            var context = this.DataContext as OrderEditorViewModel;
            if (context != null)
            {
                INavigationWindowService service;
                // Sharing the context means the remark typed here is held on the same view model
                // that the confirm step later reads.
                NavigationWindowService.ShowDialogWindow(new RemarkView { Title = "回库备注".Localize(), DataContext = context }, this.CurrentWindow, out service);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var context = this.DataContext as OrderEditorViewModel;
            if (context != null)
            {
                // The counter is reported before any validation, so every confirm press is
                // counted, including presses that then fail.
                DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.BeverageOrderReturnCount, 1);

                var messager = InstanceFactory.Current.GetInstance<IMessageController>();
                // Setting this page as owner parents the alerts below to this window.
                messager.SetOwner(this);

                var msg = string.Empty;
                // The check runs first; if it fails, OnTackToBackConfirm is never called and the
                // dialog stays open.
                if (!context.CheckTakeToBackItemConfirm(out msg))
                {
                    messager.Alert(msg);
                    return;
                }

                if (!context.OnTackToBackConfirm(out msg))
                {
                    messager.Alert(msg);
                    return;
                }

                MessageBox.OKShow(Window.GetWindow(this), "回库完成！".Localize(), "", "完成".Localize(), "Theme.MessageBoxWindowPage.OkStyle2");
                this.CloseWindow();
            }
        }
    }
}
