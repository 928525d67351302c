/*
 * Page for picking a customer's common coupons, bound to the CommonCouponPaymentViewModel from
 * SetPageData. Clicking a coupon toggles its selection unless the coupon cannot be used. Confirm
 * asks the view model to apply the selected coupons, then either closes with a confirmed result or
 * shows the returned message. Scrolling the list down to its bottom asks the view model for the
 * next batch of coupons.
 */
using PeltaLin.Core;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectCustomerCommonCouponPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCustomerCommonCouponPage : WindowPage
    {
        private CommonCouponPaymentViewModel _commonCouponPaymentViewModel;

        public SelectCustomerCommonCouponPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(CommonCouponPaymentViewModel commonCouponPaymentViewModel)
        {
            _commonCouponPaymentViewModel = commonCouponPaymentViewModel;

            DataContext = _commonCouponPaymentViewModel;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            if (_commonCouponPaymentViewModel != null)
            {
                string msg = string.Empty;


                // On success the page closes with Confirmed. On failure the view model's message
                // is shown in an OK message box and the page stays open.
                if (_commonCouponPaymentViewModel.ConfirmUseCustomerCoupons(out msg))
                {
                    DialogResult = MessageBoxResult.Confirmed;

                    CloseWindow();
                }
                else
                {
                    NavigationWindowService?.ShowMessageBox(msg, LocalizeExtensions.Localize("提示"), MessageBoxButton.OK);
                }
            }
        }

        private void CustomerCouponsScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_commonCouponPaymentViewModel == null)
            {
                return;
            }

            // Skips the scroll event while a load is already in progress.
            if (_commonCouponPaymentViewModel.IsLoadingCustomerCoupons)
            {
                return;
            }

            // Only downward scrolling counts; upward moves and changes with no vertical movement
            // have a VerticalChange of 0 or less.
            if (e.VerticalChange <= 0)
            {
                return;
            }

            // Content that fits inside the viewport cannot scroll, so it never triggers a load.
            if (e.ExtentHeight <= e.ViewportHeight)
            {
                return;
            }

            // Loads once the view is within 1 unit of the end. With an extent of 1000 and a
            // viewport of 400, an offset of 599 passes and an offset of 598 returns.
            if (e.VerticalOffset + e.ViewportHeight < e.ExtentHeight - 1)
            {
                return;
            }

            string msg = string.Empty;

            if (!_commonCouponPaymentViewModel.TryLoadNextCustomerCoupons(out msg))
            {
                // A failed load that returns an empty message is ignored silently.
                if (!string.IsNullOrEmpty(msg))
                {
                    NavigationWindowService?.ShowMessageBox(msg, "提示", MessageBoxButton.OK);
                }
            }
        }

        private void SelectCouponClick(object sender, RoutedEventArgs e)
        {
            CommonCouponItemViewModel commonCouponItemViewModel = (sender as FrameworkElement)?.DataContext as CommonCouponItemViewModel;

            if (commonCouponItemViewModel != null)
            {
                // An unusable coupon is forced to unselected instead of being toggled.
                if (!commonCouponItemViewModel.CanUse)
                {
                    commonCouponItemViewModel.IsSelected = false;
                    return;
                }

                commonCouponItemViewModel.IsSelected = !commonCouponItemViewModel.IsSelected;
            }
        }
    }
}
