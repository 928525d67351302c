/*
 * Shows an order remark dialog through the static ShowDialog. It creates the window, binds it to
 * the given view model and lends the view model a reference to the window only while the dialog is
 * open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfButton = System.Windows.Controls.Button;
using WpfKeyEvement = System.Windows.Input.KeyEventArgs;
using WpfRoutedEvent = System.Windows.RoutedEventArgs;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// OrderRemarkWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OrderRemarkWindow : Window
    {
        /// <summary>
        /// Static, so every window shares it. After a dialog closes it still holds the view model
        /// passed to the latest ShowDialog call.
        /// </summary>
        static ChinessFoodOrderRemarkViewModel tempViewModel;

        public OrderRemarkWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示窗口方法
        /// </summary>
        /// <param name="pageViewModel"></param>
        /// <returns></returns>
        public static bool? ShowDialog(ChinessFoodOrderRemarkViewModel pageViewModel)
        {
            try
            {
                var win = new OrderRemarkWindow();
                tempViewModel = pageViewModel;
                win.DataContext = pageViewModel;

                pageViewModel.OrderRemarkWindow = win;

                // Blocks until the dialog closes and returns its result to the caller.
                return win.ShowDialogEx();
            }
            finally
            {
                // Runs whether the dialog returns or throws, so the view model does not keep the
                // window once it is gone.
                pageViewModel.OrderRemarkWindow = null;
            }
        }
    }
}
