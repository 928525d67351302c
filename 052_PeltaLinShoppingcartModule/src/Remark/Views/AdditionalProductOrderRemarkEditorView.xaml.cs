/*
 * Code-behind for the additional-product remark view. Confirm asks the bound view model to
 * confirm, alerts its message on failure and closes the host window on success. Cancel closes the
 * window without calling the view model's Cancel.
 */
using PeltaLin.Core;
using PeltaLin.ShoppingcartModule.Remark.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Remark.Views
{
    /// <summary>
    /// AdditionalProductOrderRemarkEditorView.xaml 的交互逻辑
    /// </summary>
    public partial class AdditionalProductOrderRemarkEditorView
    {
        public AdditionalProductOrderRemarkEditorView()
        {
            InitializeComponent();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is not a RemarkViewModel.
            var viewmodel = (RemarkViewModel)DataContext;
            string msg = string.Empty;
            if (!viewmodel.Confirm(out msg))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert(msg);
            }
            else
            {
                // GetWindow returns null when the view is not hosted in a window, and then nothing
                // is closed.
                var window = Window.GetWindow(this);
                if (window != null)
                    window.Close();
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }
    }
}
