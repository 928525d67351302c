/*
 * Code-behind for the remark editor view shared by the order, item, give and price change dialogs.
 * Both buttons route through the bound view model, showing its message as an alert on failure and
 * closing the host window on success.
 */
using PeltaLin.Core;
using PeltaLin.ShoppingcartModule.Remark.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Remark.Views
{
    /// <summary>
    /// OrderRemarkEditorView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderRemarkEditorView
    {
        public OrderRemarkEditorView()
        {
            InitializeComponent();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            string msg = string.Empty;
            // The cast throws if DataContext is not a RemarkViewModel.
            if (!((RemarkViewModel)DataContext).Confirm(out msg))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert(msg);
            }
            else
            {
                var window = Window.GetWindow(this);
                if (window != null)
                    window.Close();
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            string msg = string.Empty;
            // Unlike the additional-product view, cancel goes through the view model's Cancel, so
            // its hook runs and can keep the window open.
            if (!((RemarkViewModel)DataContext).Cancel(out msg))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert(msg);
            }
            else
            {
                // A null window means the view is not hosted, and then the close is skipped.
                var window = Window.GetWindow(this);
                if (window != null)
                    window.Close();
            }
        }
    }
}
