/*
 * Initializes the host settings view model each time the view loads, reaching it through the main
 * window view model's static Current.
 */
using PeltaLin.Infrastructure.Data.Log;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.HostService.Views
{
    public partial class HostSettingView : UserControl
    {
        public HostSettingView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // When either reference is null, Init is skipped and the log says which one was
            // missing. The view still shows, but it is not initialized.
            if (ViewModels.MainWindowViewModel.Current != null && ViewModels.MainWindowViewModel.Current.HostSettingsViewModel != null)
                ViewModels.MainWindowViewModel.Current.HostSettingsViewModel.Init();
            else
            {
                if (ViewModels.MainWindowViewModel.Current == null)
                    LoggerFactory.GetLogger().Error("MainWindowViewModel.Current is null.");
                else if (ViewModels.MainWindowViewModel.Current.HostSettingsViewModel == null)
                    LoggerFactory.GetLogger().Error("MainWindowViewModel.Current.HostSettingsViewModel is null.");
            }
        }
    }
}
