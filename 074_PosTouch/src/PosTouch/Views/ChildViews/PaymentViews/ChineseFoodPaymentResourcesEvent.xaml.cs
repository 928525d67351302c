/*
 * Event handlers for a resource dictionary's templates. Pressing a TextBox opens the popup named
 * "keyboard" in its template and records it in openPop, so that a press on the keyboard or a loss
 * of focus can close it later. Grid_Loaded caches the two coupon search boxes by name, and the
 * coupon buttons then queue keyboard focus to them. openPop is a single field on the dictionary
 * instance, so only the popup opened most recently is tracked.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PosTouch.ViewModels.Products;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.PaymentViews
{
    public partial class ChineseFoodPaymentResourcesEvent: ResourceDictionary
    {
        Popup openPop;

        /// <summary>
        /// The popup is looked up inside the template applied to this particular box, so each
        /// templated TextBox opens its own keyboard.
        /// </summary>
        public void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox!=null && txtBox.Template!=null)
            {
                Popup popup = txtBox.Template.FindName("keyboard", txtBox) as Popup;
                popup.IsOpen = true;
                openPop = popup;
            }
        }
        public void Keybord_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (openPop!=null)
            {
                openPop.IsOpen = false;
            }
        }

        private TextBox txtNormalCouponSearch;
        private TextBox txtThirdPartCouponSearch;
        /// <summary>
        /// This handler must run before either coupon button is pressed. Until then both fields are
        /// null, and the button handlers do nothing.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid != null)
            {
                txtNormalCouponSearch = grid.FindName("txtNormalCouponSearch") as TextBox;
                txtThirdPartCouponSearch = grid.FindName("txtThirdPartCouponSearch") as TextBox;
            }
        }
        private void btnNormalCoupon_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (txtNormalCouponSearch != null)
                {
                    // Focus is queued at Background priority, so it runs after higher-priority
                    // dispatcher work, such as the mouse input still being handled.
                    PeltalinApplication.BeginInvoke(DispatcherPriority.Background, () =>
                    {
                        Keyboard.Focus(txtNormalCouponSearch);
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. The ErrorAsync call is not awaited.
                LoggerFactory.GetLogger().ErrorAsync($"DQ 普通优惠券搜索框获取焦点失败", ex);
            }
        }

        private void btnThirdPartCoupon_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (txtThirdPartCouponSearch != null)
                {
                    PeltalinApplication.BeginInvoke(DispatcherPriority.Background, () =>
                    {
                        Keyboard.Focus(txtThirdPartCouponSearch);
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"DQ 三方优惠券搜索框获取焦点失败", ex);
            }
        }

        /// <summary>
        /// This closes the popup of the box losing focus and also the tracked popup, which may
        /// belong to a different box.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null && txtBox.Template != null)
            {
                Popup popup = txtBox.Template.FindName("keyboard", txtBox) as Popup;
                popup.IsOpen = false;
            }
            if (openPop != null)
            {
                openPop.IsOpen = false;
            }
        }
    }
}
