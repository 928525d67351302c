/*
 * Modal dialog bound to the kitchen print view model it is given. Its two buttons only set
 * DialogResult to true or false and close, leaving the caller to read the view model.
 */
using PosTouch.ViewModels.Products.KitchenPrint;
using System.Windows;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.KitchenPrint
{
    /// <summary>
    /// SetKitchenPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetKitchenPrintWindow : WindowEx
    {
        public SetKitchenPrintWindow(SetKitchenPrintViewModel setKitchenPrintViewModel)
        {
            InitializeComponent();
            this.DataContext = setKitchenPrintViewModel;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // An explicit false lets the caller tell cancel apart from confirm.
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        private void ConfirmBindButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
