/*
 * Forwards user actions in a coupon list to its view model. It focuses the keyword box when the
 * view is shown and gives the message controller this view as owner on load. It routes checkbox
 * clicks to the item's select command, searches on Enter, and opens a detail dialog or the screen
 * keyboard.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.PaymentModule.ViewModel.OrderOperate.Coupon;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// AggregateConsumptionCouponListView.xaml 的交互逻辑
    /// </summary>
    public partial class AggregateConsumptionCouponListView : UserControl
    {
        public AggregateConsumptionCouponListView()
        {
            InitializeComponent();
            List1.ItemTemplateSelector = new CouponItemTemplateSelector();
            Loaded += AggregateConsumptionCouponListView_Loaded;
            IsVisibleChanged += AggregateConsumptionCouponListView_IsVisibleChanged;
        }

        private void AggregateConsumptionCouponListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Queued on the dispatcher, and IsVisible is read again when it runs, so focus moves
            // only if the view is still visible at that point.
            Dispatcher.BeginInvoke(new Action(() => 
            {
                if (IsVisible)
                {
                    txtKeyword.Focus();
                }
            }));
        }

        void AggregateConsumptionCouponListView_Loaded(object sender, RoutedEventArgs e)
        {
            AggregateConsumptionCouponListViewModel vm = DataContext as AggregateConsumptionCouponListViewModel;
            if (vm != null)
                vm.MessageController.SetOwner(this);
        }

        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            // Clicks bubbling up from elements inside the checkbox are ignored.
            if (e.OriginalSource != sender)
            {
                return;
            }

            var element = sender as FrameworkElement;
            // A regular coupon item is tried first, then a third-party one; any other DataContext
            // does nothing.
            var couponItem = element.DataContext as CouponItemViewModel;
            if (couponItem != null)
            {
                couponItem.SelectCommand.Execute(null);
                return;
            }

            var thridCouponItem = element.DataContext as ThridPaymentCouponItemViewModel;
            if (thridCouponItem != null)
            {
                thridCouponItem.SelectCommand.Execute(null);
            }
        }

        void SearchBoxPressEnter(object sender, EventArgs e)
        {
            var txtbox = sender as TextBox;
            if (txtbox != null)
            {
                var d = txtbox.DataContext as AggregateConsumptionCouponListViewModel;
                // Empty text skips the search, but whitespace-only text does not; SearchCoupon
                // receives no argument.
                if (d != null && !string.IsNullOrEmpty(txtbox.Text))
                {
                    d.SearchCoupon();
                }
            }
        }

        private void btnThridCouponDetails_Click(object sender, RoutedEventArgs e)
        {
            var thridCouponListView = new ThridCouponListView();
            thridCouponListView.DataContext = (sender as Button).DataContext;
            // The dialog reuses the clicked button's DataContext; without a window handle, the
            // default value is passed as owner.
            NavigationWindowService.ShowDialogWindow(thridCouponListView, WindowUtility.GetWindowHandle(this).GetValueOrDefault());
        }

        private void OpenKeyboard_Click(object sender, RoutedEventArgs e)
        {
            ScreenKeyboard.Show(txtKeyword);
            // Forced on so the toggle stays checked even if this click had unchecked it.
            OpenKeyboard.IsChecked = true;
        }
    }
}
