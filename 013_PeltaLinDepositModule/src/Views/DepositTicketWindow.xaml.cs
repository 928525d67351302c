/*
 * Code-behind for the deposit ticket window, which works against a DepositTicketViewModel set as
 * its DataContext before it is shown. On load it hands the nested deposit view model a reference
 * to the window. It opens the table and remark editors as dialogs, picks dates, and asks for
 * confirmation before a refund. It also reruns the search whenever the list grid becomes visible.
 */
using PeltaLin.Core;
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.DepositModule.Views
{
    /// <summary>
    /// DepositTicketWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DepositTicketWindow : WindowEx
    {
        public DepositTicketWindow()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            // The nested DoDepositViewModel receives this window through its window field; any
            // other DataContext leaves that field unset.
            if (DataContext is DepositTicketViewModel)
            {
                (DataContext as DepositTicketViewModel).DoDepositViewModel.window = this;
            }
            base.OnLoaded();
        }

        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            var datePicker = sender as DateTimePickerTextBox;
            var now = DateTime.Now;
            // The picker opens on today's date, with the year range from
            // CreateBeforeAndAfterYear(2, 3), every month, and this window as owner.
            var selectDate = SelectDateTimeService.SelectDay(new DateTime(now.Year, now.Month, now.Day),
                DateTimeRange.Year.CreateBeforeAndAfterYear(2, 3),
                DateTimeRange.Month.All,
                null,
                Window.GetWindow(this),
               "Theme.DateTimePickerWindow.SelectDayStyle1");
            // When no value comes back, the box keeps its previous date.
            if (selectDate.HasValue)
            {
                datePicker.DateTime = selectDate;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSelectTable_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // Only a DoDepositViewModel context opens the table dialog; with any other context the
            // click does nothing.
            if (btn.DataContext is DoDepositViewModel)
            {
                var vm = btn.DataContext as DoDepositViewModel;
                var tablePage = new TablePage();
                tablePage.DataContext = vm.TableSelectViewModel;
                NavigationWindowService.ShowDialogWindow(tablePage, this);
            }
        }

        private void btnEditRemark_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as TextBoxEx;
            // Pressing the remark box opens the remark editor dialog, bound to the
            // RemarkEditViewModel of the same DoDepositViewModel.
            if (btn.DataContext is DoDepositViewModel)
            {
                var vm = btn.DataContext as DoDepositViewModel;
                var remarkPage = new RemarkPage();
                remarkPage.DataContext = vm.RemarkEditViewModel;
                NavigationWindowService.ShowDialogWindow(remarkPage, this);
            }
        }

        private void btnRefund_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is DepositTicketViewModel)
            {
                var messagecontroller = InstanceFactory.Current.GetInstance<IMessageController>();
                messagecontroller.SetOwner(this);
                var result = messagecontroller.OKCancel("订金退款,请确认？".Localize());
                // Any answer other than Yes stops here, before DoRefund runs.
                if (result != PeltaLin.UIKit.Controls.MessageBoxResult.Yes)
                {
                    return;
                }
                (DataContext as DepositTicketViewModel).DoRefund();
            }
        }

        /// <summary>
        /// Selecting all text on focus lets a typed amount replace the old one.
        /// </summary>
        private void txtAmount_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox)?.SelectAll();
        }

        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible triggers a search; hiding the grid does nothing.
            if ((bool)e.NewValue)
            {
                if (DataContext is DepositTicketViewModel)
                {
                    (DataContext as DepositTicketViewModel).SearchCommand.Execute(null);
                }
            }
        }
    }
}
