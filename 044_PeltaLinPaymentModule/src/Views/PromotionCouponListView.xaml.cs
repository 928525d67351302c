/*
 * Shows a customer's coupons in two lists, usable and unusable, built from a CouponSelectViewModel
 * when the control loads, with a keyword box for finding other coupons. Ticking a coupon's check
 * box runs its SelectCommand. Enter in the box either searches or confirms the current selection.
 * The box takes focus each time the control becomes visible.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views {
    /// <summary>
    /// PromotionCouponListView.xaml 的交互逻辑
    /// </summary>
    public partial class PromotionCouponListView : UserControl {
        public PromotionCouponListView() {
            InitializeComponent();
            this.List1.ItemTemplateSelector = new CouponItemTemplateSelector();
            this.Loaded += this.PromotionCouponListViewLoadedHandler;
            this.IsVisibleChanged += this.PromotionCouponListView_IsVisibleChanged;
        }

        // dp
        public static readonly DependencyProperty EnableSearchCouponProperty =
            DependencyProperty.Register(nameof(EnableSearchCoupon), typeof(bool), typeof(PromotionCouponListView), new PropertyMetadata(true));

        public static readonly DependencyProperty AvailableCustomerCouponsProperty =
            DependencyProperty.Register(nameof(AvailableCustomerCoupons), typeof(IEnumerable<CouponItemViewModel>), typeof(PromotionCouponListView), new PropertyMetadata(null));

        public static readonly DependencyProperty UnavailableCustomerCouponsProperty =
            DependencyProperty.Register(nameof(UnavailableCustomerCoupons), typeof(IEnumerable<CouponItemViewModel>), typeof(PromotionCouponListView), new PropertyMetadata(null));

        private void PromotionCouponListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Focus is set through the dispatcher so it runs after the visibility change has been
            // handled. IsVisible is checked again at that point, so a control hidden in between
            // does not take focus.
            this.Dispatcher.BeginInvoke(() => {
                if (this.IsVisible) {
                    this.txtKeyword.Focus();
                }
            });
        }

        public bool EnableSearchCoupon {
            get { return (bool)GetValue(EnableSearchCouponProperty); }
            set { SetValue(EnableSearchCouponProperty, value); }
        }

        public IEnumerable<CouponItemViewModel> AvailableCustomerCoupons {
            get { return (IEnumerable<CouponItemViewModel>)GetValue(AvailableCustomerCouponsProperty); }
            set { SetValue(AvailableCustomerCouponsProperty, value); }
        }

        public IEnumerable<CouponItemViewModel> UnavailableCustomerCoupons {
            get { return (IEnumerable<CouponItemViewModel>)GetValue(UnavailableCustomerCouponsProperty); }
            set { SetValue(UnavailableCustomerCouponsProperty, value); }
        }

        private void PromotionCouponListViewLoadedHandler(object sender, RoutedEventArgs e) {
            this.ShowCbx.IsChecked = false; //加载时，隐藏不可用优惠券列表
            var vm = DataContext as CouponSelectViewModel;
            // Usable coupons that are in the optimal scheme come first, because OrderByDescending
            // puts true before false. ToList takes a snapshot of both lists, so later changes to
            // CustomerCouponItems do not show until Loaded runs again.
            if (vm != null) {
                //可用的顾客券
                this.AvailableCustomerCoupons = vm.CustomerCouponItems.Where(o => o.EnableUseInOrder).OrderByDescending(o => o.InOptimalScheme).ToList();
                //不可用的顾客券
                this.UnavailableCustomerCoupons = vm.CustomerCouponItems.Where(o => !o.EnableUseInOrder).ToList();
            }
            else {
                // Any other DataContext, including null, throws.
                throw new Exception();
            }
        }

        //顾客券选中
        private void CheckBoxClick(object sender, RoutedEventArgs e) {
            // The click is handled only when it was raised by the element this handler is attached
            // to, not when it bubbles up from a nested element.
            if (sender != e.OriginalSource) {
                return;
            }
            var couponItem = (sender as FrameworkElement).DataContext as CouponItemViewModel;
            if (couponItem == null) {
                throw new Exception();
            }
            couponItem.SelectCommand.Execute(null);
        }

        private void SearchBoxPressEnter(object sender, EventArgs e) {
            var txtBox = sender as TextBox;
            if (txtBox != null) {
                var vm = txtBox.DataContext as CouponSelectViewModel;
                if (vm != null) {
                    // With text entered, Enter runs the code search. With the box empty, Enter
                    // confirms only if at least one customer coupon or searched coupon is
                    // selected; otherwise it does nothing. A sender that is not a TextBox, or a
                    // DataContext of another type, is ignored.
                    if (!string.IsNullOrEmpty(txtBox.Text)) {
                        vm.SearchCodeCouponCommand.Execute(null);
                    } else {
                        //是否有选中顾客劵或其他券
                        if (vm.CustomerCouponItems?.Any(o => o.IsSelected) == true ||
                            vm.SearchedCouponItems?.Any(o => o.IsSelected) == true) {
                            vm.ConfirmCommand.Execute(null);
                        }
                    }
                }
            }
        }

        private void btnThridCouponDetails_Click(object sender, RoutedEventArgs e) {
            var view = new ThridCouponListView();
            view.DataContext = ((Button)sender).DataContext;
            // The dialog is owned by this control's window handle, or by the default value when
            // GetWindowHandle returns none.
            NavigationWindowService.ShowDialogWindow(view, this.GetWindowHandle().GetValueOrDefault());
        }

        private void OpenKeyboard_Click(object sender, RoutedEventArgs e) {
            // Shows the on-screen keyboard for the keyword box and keeps the toggle checked.
            ScreenKeyboard.Show(this.txtKeyword);
            OpenKeyboard.IsChecked = true;
        }
    }
}
