/*
 * Dialog window for ordered products that builds its XAML content and, when the close button is
 * released, reports a false dialog result and closes.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.OrderedProduct
{
    /// <summary>
    /// OrderedProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OrderedProductWindow : WindowEx
    {
        public OrderedProductWindow()
        {
            InitializeComponent();
        }

        private void btnClose_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // An explicit false result lets the code that opened the dialog treat this as a
            // cancel.
            this.DialogResult = false;
            this.Close();
        }
    }
}
