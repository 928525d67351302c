/*
 * Code-behind for a dialog where consumed coupons are picked for refund. SetPageData must run
 * first to bind the view model. Confirm closes the dialog with an OK result only when at least one
 * coupon is selected. Cancel closes without setting DialogResult here, so the caller can tell the
 * two outcomes apart by the result.
 */
using System.Linq;
using System.Windows;
using PeltaLin.UIKit.Controls;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ConsumedCouponsRefundPage.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumedCouponsRefundPage
    {
        /// <summary>
        /// Kept next to DataContext so ConfirmClick can read the coupon list without a cast; it is
        /// null until SetPageData runs.
        /// </summary>
        private ChangeOrderConsumedCouponsViewModel _changeOrderConsumedCouponsViewModel;
        public ConsumedCouponsRefundPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置页面数据
        /// </summary>
        /// <param name="changeOrderConsumedCouponsViewModel"></param>
        internal void SetPageData(ChangeOrderConsumedCouponsViewModel changeOrderConsumedCouponsViewModel)
        {
            _changeOrderConsumedCouponsViewModel = changeOrderConsumedCouponsViewModel;
            DataContext = _changeOrderConsumedCouponsViewModel;
        }

        /// <summary>
        /// 阻止上下箭头的选择触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumericUpDownMouseLeftButtonDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from routing further, so clicking the numeric
            // spinner's arrows does not also reach the handlers that select the item.
            e.Handled = true;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            // With no view model or no selected coupon, the dialog stays open and shows a prompt
            // instead of returning an empty selection.
            if (_changeOrderConsumedCouponsViewModel != null
                && _changeOrderConsumedCouponsViewModel.ConsumedCoupons.Any(o => o.IsSelected))
            {
                // The result is set before closing, so the caller sees OK once the window is gone.
                DialogResult = MessageBoxResult.OK;
                CloseWindow();
            }
            else
            {
                MessageBox.OKShow(CurrentWindow, "请选择要退的优惠券！", null);
            }
        }
    }
}
