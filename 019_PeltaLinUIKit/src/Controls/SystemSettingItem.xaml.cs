/*
 * Code-behind for a single settings item control that builds its XAML layout and takes a view
 * model from the caller as its binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// SystemSettingItem.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingItem : UserControl
    {
        SystemSettingItemViewModel viewModel;
        public SystemSettingItem()
        {
            InitializeComponent();

        }

        public void SetViewModel(SystemSettingItemViewModel viewModel)
        {
            this.viewModel = viewModel;

            // Assigning DataContext makes the XAML bindings resolve against this view model, and a
            // later call swaps it.
            this.DataContext = viewModel;

        }
    }
}
