/*
 * Hosts the coupon-code search list. Typing in the search box, or clearing it, runs the
 * CouponSelectViewModel's search command, and both do nothing when the box's DataContext is
 * another type. A checkbox click selects one coupon through its own view model. The box takes
 * focus each time the control becomes visible.
 */
using PeltaLin.Core;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;
using PeltaLin.UIKit;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Views
{
    public partial class CouponCodeListView : UserControl
    {
        public CouponCodeListView()
        {
            InitializeComponent();
            IsVisibleChanged += CouponCodeListView_IsVisibleChanged;
            // Clearing sets the keyword to empty before running the search, so the search runs
            // without the old keyword.
            SearchBox.ClearCommand = new ActionCommand(() =>
            {
                if (SearchBox.DataContext is CouponSelectViewModel vm)
                {
                    vm.SearchCodeCouponKeyword = string.Empty;
                    vm.SearchCodeCouponCommand.Execute(null);
                }
            });
        }

        private void CouponCodeListView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is deferred through the dispatcher so it is applied after the visibility
            // change is processed, and IsVisible is checked again at that point.
            this.Dispatcher.BeginInvoke(() =>
            {
                if (IsVisible)
                {
                    SearchBox.Focus();
                }
            });
        }


        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            // Only clicks raised by the checkbox itself go on; clicks routed up from elements
            // inside it are ignored.
            if (sender != e.OriginalSource)
                return;
            CustomCodeCouponViewModel viewModels = (sender as FrameworkElement)?.DataContext as CustomCodeCouponViewModel;
            if (viewModels == null)
                throw new Exception();
            viewModels.SelectCommand.Execute(null);
        }

        private void SearchBoxTextChangedHandler(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                if (textBox.DataContext is CouponSelectViewModel vm)
                {
                    vm.SearchCodeCouponCommand.Execute(null);
                }
            }
        }

        private void OpenKeyboard_Click(object sender, RoutedEventArgs e)
        {
            UIKit.Controls.ScreenKeyboard.Show(SearchBox);
            OpenKeyboard.IsChecked = true;
        }      
    }
}
