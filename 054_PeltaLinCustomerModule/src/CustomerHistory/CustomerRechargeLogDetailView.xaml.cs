/*
 * Code-behind for a recharge log detail dialog that can refund the recharge. The static ShowDialog
 * opens it modally. The refund button calls the view model, reports the outcome through the
 * message controller, and sets DialogResult to true on success.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public partial class CustomerRechargeLogDetailView : WindowEx
    {

        public CustomerRechargeLogDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If an exception occurs, it is logged and false is returned instead of the window's
        /// result.
        /// </summary>
        public static bool? ShowDialog(CustomerRechargeLogDetailViewModel viewModel, Window Owner)
        {
            try
            {
                CustomerRechargeLogDetailView frm = new CustomerRechargeLogDetailView()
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
        /// Setting the controller's owner first makes the alerts appear over this dialog. On
        /// failure an alert appears only when RechargeRefund returned a non-empty message.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is CustomerRechargeLogDetailViewModel)
            {
                IMessageController msgServer = InstanceFactory.Current.GetInstance<IMessageController>();
                msgServer.SetOwner(this);
                CustomerRechargeLogDetailViewModel viewModel = this.DataContext as CustomerRechargeLogDetailViewModel;
                string Message = string.Empty;
                if (viewModel.RechargeRefund(out Message))
                {
                    msgServer.Alert("已成功退款！".Localize());
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    if (!string.IsNullOrEmpty(Message))
                    {
                        msgServer.Alert(Message);
                    }
                }
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog does not report a refund.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
