using System.Windows;
using PeltaLin.ExtDeviceModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ExtDeviceModule.Views
{
    /// <summary>
    /// 条码秤设置 (opened from the scale transfer screen to add or edit a barcode scale), on
    /// TransferScaleViewModel; the view model's messages are shown over this window.
    /// </summary>
    public partial class ScaleSettingsWindow : WindowEx
    {
        public ScaleSettingsWindow(TransferScaleViewModel viewModel)
        {
            InitializeComponent();
            viewModel.messageController = new MessageController { OwnerWindow = this };
            DataContext = viewModel;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
