/*
 * Creates its own offline connection mode view model and gives it a reference back to this window,
 * so the view model can act on the window.
 */
using PeltaLin.HostService.ViewModels.Setting;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;


namespace PeltaLin.HostService.Views
{
    public partial class OfflineConnModeWindow : WindowEx
    {
        public OfflineConnModeWindow()
        {
            InitializeComponent();
            var viewModel = new OfflineConnModeViewModel();
            this.DataContext = viewModel;
            viewModel.OfflineConnModeWindow = this;
        }
    }
}
