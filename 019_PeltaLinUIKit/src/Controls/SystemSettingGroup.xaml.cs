/*
 * Code-behind for a settings group control that builds its XAML layout and takes a view model from
 * the caller as its binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// SystemSettingGroup.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingGroup : UserControl
    {
        SystemSettingGroupViewModel viewModel;
        public SystemSettingGroup()
        {
            InitializeComponent();

        }

        public void SetViewModel(SystemSettingGroupViewModel viewModel)
        {
            this.viewModel = viewModel;

            // Assigning DataContext makes the XAML bindings resolve against this view model, and a
            // later call swaps it.
            this.DataContext = viewModel;

        }
    }
}
