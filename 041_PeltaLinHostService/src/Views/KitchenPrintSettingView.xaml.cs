/*
 * Ties the kitchen print settings view model's lifecycle to this view: its data is loaded on
 * Loaded and saved on Unloaded.
 */
using PeltaLin.HostService.ViewModels;
using PeltaLin.HostService.ViewModels.Setting;
using System.Windows;
using System.Windows.Controls;



namespace PeltaLin.HostService.Views
{
    public partial class KitchenPrintSettingView : UserControl
    {
        public KitchenPrintSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saving on unload means leaving the view keeps the edits with no separate save step. A
        /// DataContext of any other type saves nothing.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is KitchenPrintSettingsViewModel)
            {
                KitchenPrintSettingsViewModel viewModel = this.DataContext as KitchenPrintSettingsViewModel;
                viewModel.Save();
            }
        }

        /// <summary>
        /// InitData runs on each load, so returning to the view reloads its data.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is KitchenPrintSettingsViewModel)
            {
                KitchenPrintSettingsViewModel viewModel = this.DataContext as KitchenPrintSettingsViewModel;
                viewModel.InitData();
            }
        }
    }
}
