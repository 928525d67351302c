using System;
using System.Threading.Tasks;
using System.Windows;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.IpConfiguration;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 修改IP of the network ticket printer: sends the printer its new address through the device
    /// framework's NetworkPrinterIpConfigurator (over the till's adapters, NetworkAdapterService) and
    /// hands the new address to ApplySuccess when that worked.
    /// </summary>
    public partial class NetworkPrinterIpChangePage : WindowPage
    {
        public NetworkPrinterIpChangePage(string currentIp)
        {
            InitializeComponent();
            CurrentIpBox.Text = currentIp ?? string.Empty;
        }

        /// <summary>
        /// Called on the UI thread with the new address after the printer took it.
        /// </summary>
        public Action<string> ApplySuccess { get; set; }

        private async void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            var currentIp = CurrentIpBox.Text.Trim();
            var newIp = NewIpBox.Text.Trim();
            var configurator = new NetworkPrinterIpConfigurator(new NetworkAdapterService());
            configurator.StatusChanged += (s, args) => Dispatcher.BeginInvoke(new Action(() => StatusText.Text = args.Message));
            ApplyButton.IsEnabled = false;
            try
            {
                await Task.Run(() => configurator.ConfigurePrinterIp(currentIp, newIp));
                ApplySuccess?.Invoke(newIp);
                CurrentIpBox.Text = newIp;
                ShowToast("修改成功".Localize("PeltaLin.SystemModule"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                StatusText.Text = ex.Message;
            }
            finally
            {
                ApplyButton.IsEnabled = true;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
