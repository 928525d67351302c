/*
 * Code-behind for a window page that extends the expiry dates of deposited items held by an
 * OrderEditorViewModel data context. On confirm, it reports a usage counter and runs the view
 * model's check step and then its apply step, alerting and stopping at the first failure. The page
 * closes only after a completion message. A day picker writes one chosen date to the Deferment of
 * every item, and the remark dialog shares the same view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using PeltaLin.Domain.Services;

using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// Interaction logic for DefermentView.xaml
    /// </summary>
    public partial class DefermentView : WindowPage
    {
        public DefermentView()
        {
            InitializeComponent();
        }
        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as DateTimePickerTextBox;
            var view = new DateTimeSelectPage(textBox.DateTime);
            this.NavigationWindowService.ShowChildWindow(view, true);

            // The selection is read after ShowChildWindow returns. A null SelectDateTime means
            // nothing was picked, so the text box keeps its previous value.
            if (view.SelectDateTime != null)
            {
                textBox.DateTime = view.SelectDateTime;
            }
        }

        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as OrderEditorViewModel;
            if (viewModel == null)
                return;
            NavigationWindowService.ShowDialogWindow(new RemarkView
            {
                Title = LocalizeExtensions.Localize("延期备注"),
                DataContext = viewModel,
            }, this.CurrentWindow, out var service);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as OrderEditorViewModel;
            if (viewModel == null)
                return;
            // The counter is reported on every confirm that has a view model, before validation,
            // so failed attempts are counted too.
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.RestBeverageDepositUpdateExpiredDatetime, 1);
            IMessageController controller = InstanceFactory.Current.GetInstance<IMessageController>();

            controller.SetOwner(this);
            string message;
            // The check must pass before the change is applied. Both steps return their failure
            // text through the same message variable.
            if (!viewModel.CheckChangeExpiredDateTimeItemConfirm(out message))
            {
                controller.Alert(message);
                return;
            }
            if (!viewModel.OnChangeExpiredDateTimeConfirm(out message))
            {
                controller.Alert(message);
                return;
            }
            MessageBox.OKShow(Window.GetWindow(this), LocalizeExtensions.Localize("延期完成！"), "", LocalizeExtensions.Localize("完成"), "Theme.MessageBoxWindowPage.OkStyle2");

            this.CloseWindow();
            return;
        }

        private void DateTimePickerTextBox_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            var viewModel = this.DataContext as OrderEditorViewModel;
            if (viewModel == null) return;
            // The picker starts at the current time and offers years from ten before to ten after,
            // with all months. A null result leaves the items unchanged.
            var dt = SelectDateTimeService.SelectDay(DateTime.Now, DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");

            if (dt.HasValue)
            {
                // Every item gets the same date, overwriting any value it held before.
                foreach (var item in viewModel.Items)
                {
                    item.Deferment = dt;
                }
            }
        }
    }
}
