/*
 * Code-behind for a modal cashier-selection window. Its confirm button lets a CashierViewModel
 * data context run Confirm, then reports a true dialog result and closes. The other button closes
 * without setting a result.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.ApplicationServices;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;

using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.CashierSelect
{
    /// <summary>
    /// CashierSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CashierSelectWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public CashierSelectWindow()
        {
            InitializeComponent();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var dataSource = DataContext;
            if (dataSource is CashierViewModel)
            {
                (dataSource as CashierViewModel).Confirm();
            }
            // Set even when the data context is not a CashierViewModel, so a caller sees true
            // whenever confirm was pressed.
            DialogResult = true;
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
