/*
 * Code-behind for a settings page, derived from WindowPage, that builds its XAML layout and takes
 * a view model from the caller as its binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// SystemSettingPage.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingPage : WindowPage
    {
        SystemSettingPageViewModel viewModel;
        public SystemSettingPage()
        {
            InitializeComponent();

        }

        public void SetViewModel(SystemSettingPageViewModel viewModel)
        {
            this.viewModel = viewModel;

            // Assigning DataContext makes the XAML bindings resolve against this view model, and a
            // later call swaps it.
            this.DataContext = viewModel;

        }
    }
}
