/*
 * Code-behind for the coupon payment view, reaching its view model only by casting DataContext to
 * CommonCouponPaymentViewModel. A mouse press on the text box sets IsShowKeyboard, and the close
 * button runs CloseCommand unless scan-and-consume mode is on and a coupon is already loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.Payments;

namespace PosTouch.Views.ChildViews.PaymentViews {
    /// <summary>
    /// CommonCouponView.xaml 的交互逻辑
    /// </summary>
    public partial class CommonCouponView : System.Windows.Controls.UserControl {
        public CommonCouponView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// 输入框获得输入焦点
        /// </summary>
        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Unlike CloseClick, there is no null check here, so DataContext must already be a
            // CommonCouponPaymentViewModel when the text box is pressed.
            var viewModel = this.DataContext as CommonCouponPaymentViewModel;
            viewModel.IsShowKeyboard = true;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as CommonCouponPaymentViewModel;
            if (viewModel != null)
            {
                bool scanmode = viewModel.UseScanAndConsumeMode;
                if (viewModel.CurrentCoupon != null && scanmode)       //存在卡券扫码消费时不关闭，否则点击“✘”，关闭视图
                {
                    return;
                }
                viewModel.CloseCommand.Execute(null);
            }
        }

    }
}
