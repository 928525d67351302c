/*
 * Code-behind for a dialog that shows a log detail view model. The static ShowDialog opens it
 * modally over an owner window, and its button asks the view model to act and closes only if that
 * succeeds.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public partial class CustomerRechargeDetailView : WindowEx
    {
        public CustomerRechargeDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the window's own dialog result. If building or showing the window throws, the
        /// error is logged and false is returned.
        /// </summary>
        public static bool? ShowDialog(LogDetailViewModel viewModel, Window Owner)
        {
            try
            {
                CustomerRechargeDetailView frm = new CustomerRechargeDetailView()
                {
                    Owner = Owner,
                    DataContext = viewModel
                };
                return frm.ShowDialog();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// The window closes only when LogDetailPage reports success. RefreshAction runs after the
        /// close so the caller can reload its list.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is LogDetailViewModel)
            {
                LogDetailViewModel viewModel = this.DataContext as LogDetailViewModel;
                if (viewModel.LogDetailPage())
                {
                    this.Close();
                    viewModel.RefreshAction?.Invoke();
                }
            }
        }

    }
}
