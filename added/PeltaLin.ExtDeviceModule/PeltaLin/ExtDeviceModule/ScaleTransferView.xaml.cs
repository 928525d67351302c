using System;
using PeltaLin.ExtDeviceModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ExtDeviceModule
{
    /// <summary>
    /// 传秤 (the module's "传秤" menu and ExtDeviceEvent.ShowScaleTransfer): the barcode scales and the
    /// products sent to them, on ScaleTransferViewModel; its ping timer stops when the window closes.
    /// </summary>
    public partial class ScaleTransferView : WindowEx
    {
        private readonly ScaleTransferViewModel viewModel;

        public ScaleTransferView()
        {
            InitializeComponent();
            viewModel = new ScaleTransferViewModel();
            viewModel.messageController = new MessageController { OwnerWindow = this };
            DataContext = viewModel;
            Closed += OnClosed;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            viewModel.StopSispatcherTimer();
        }
    }
}
