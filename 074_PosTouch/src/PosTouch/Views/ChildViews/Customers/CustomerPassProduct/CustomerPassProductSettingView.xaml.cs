/*
 * Code-behind for a pass product settings panel that is shown and hidden by toggling its
 * visibility rather than by opening a window.
 */
using PosTouch.ViewModels.Customers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerPassProduct
{
    /// <summary>
    /// CustomerPassProductSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerPassProductSettingView : UserControl
    {
        public Action? CloseCallback { get; set; }

        public CustomerPassProductSettingView()
        {
            InitializeComponent();
            // Starts collapsed, so the panel stays hidden until Show is called.
            this.Visibility = Visibility.Collapsed;
        }
        public void Show() 
        {
            this.Visibility = Visibility.Visible;
            if (this.DataContext is CustomerPassProductSettingViewModel viewModel)
            {

            }
        }

        public void Hide()
        {
            // The panel collapses only when the view model reports a successful save; a failed
            // save, or a DataContext of another type, keeps it visible.
            if (this.DataContext is CustomerPassProductSettingViewModel viewModel)
            {
                if (viewModel.SaveSettings())
                {
                    this.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            CloseCallback?.Invoke();
        }
    }
}
