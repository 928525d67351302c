/*
 * Code-behind for the dialogs used to record inventory history: a main history window, a
 * money-entry window and a remark-entry window. ShowDialogEx creates a new view model and links it
 * to the window in both directions. It can give the window a native owner handle, shows it
 * modally, and drops the view model's back-reference once the dialog returns. Clicking a date box
 * opens a day picker seeded with the box's value. The money and remark windows hand their input
 * back through public fields and DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Persistence;
using PeltaLin.ProductModule.ViewModels.AddInventory;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.Inventory
{
    /// <summary>
    /// AddInventoryHistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class AddInventoryHistoryView
    {
        public AddInventoryHistoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns what ShowDialog returns; a null owner or IntPtr.Zero leaves the window without
        /// an owner.
        /// </summary>
        public static bool? ShowDialogEx(IntPtr? ownerIntPtr = null)
        {
            AddInventoryHistoryViewModel viewModel = new AddInventoryHistoryViewModel();
            try
            {
                var win = new AddInventoryHistoryView();
                win.DataContext = viewModel;
                viewModel.addInventoryHistoryView = win;
                if (ownerIntPtr != null && ownerIntPtr != IntPtr.Zero)
                {
                    win.SetOwner(ownerIntPtr.Value);
                }

                return win.ShowDialog();
            }
            finally
            {
                // Runs even if ShowDialog throws, so the view model never keeps a reference to the
                // finished window.
                viewModel.addInventoryHistoryView = null;
            }
        }

        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked control supplies the starting date, and the window hosting it becomes
            // the picker's owner.
            var dt = sender as DateTimePickerTextBox;
            var dateTime = SelectDateTimeService.SelectDay(dt.DateTime, 
                DateTimeRange.Year.BirthDay_PageSize16, DateTimeRange.Month.All, null, Window.GetWindow(dt), styleResourceKey: "Theme.DateTimePickerWindow.SelectDayStyle1",
                title: LocalizeExtensions.Localize("进货日期"));
            // A null result means the picker closed without a choice, so the box keeps its
            // previous date.
            if (dateTime != null)
                dt.DateTime = dateTime;
        }
    }

    public partial class InventoryMoneyWindow : WindowEx
    {
        /// <summary>
        /// Set only by a successful confirm; it stays 0 after a cancel or a failed parse.
        /// </summary>
        public decimal InputMoney = 0;

        public InventoryMoneyWindow()
        {
            InitializeComponent();
            DataContext = this;
            txtMoney.Focus();
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                // A new command is built on each read of the property. For example, "12.50" parses
                // to 12.50m, is stored, and the dialog ends with true. Text that does not parse
                // sets DialogResult to false, which ends a window opened with ShowDialog with a
                // false result.
                return new ActionCommand(obj =>
                {
                    decimal money;
                    if (decimal.TryParse(txtMoney.Text, out money))
                    {
                        InputMoney = money;
                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        DialogResult = false;
                    }
                });
            }
        }
    }

    public partial class InventoryRemarkWindow : WindowEx
    {
        /// <summary>
        /// Copied from the text box only on confirm, so a cancel leaves it empty.
        /// </summary>
        public string RemarkTxt = string.Empty;
        public InventoryRemarkWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is left unset, so a modal caller gets false from ShowDialog.
            Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            RemarkTxt = txt.Text;
            DialogResult = true;
            Close();
        }
    }
}
