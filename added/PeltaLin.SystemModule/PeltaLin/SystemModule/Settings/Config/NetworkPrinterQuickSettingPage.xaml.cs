/*
 * Lists the account's network printers and keeps the one picked. The constructor filters the
 * client printers to network mode with a non-blank address, trimming it into both Ip and SubTitle
 * with the configurator's default port. OK and a double-click both go through Confirm, which
 * closes only when a row is selected. Results are left in DialogResult and SelectedPrinter.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.IpConfiguration;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 快速设置 of the network ticket printer: picks one of the account's network printers
    /// (IClientPrinterRepository, print mode NetworkPrint with an address); the caller takes
    /// SelectedPrinter's IP when DialogResult is Yes.
    /// </summary>
    public partial class NetworkPrinterQuickSettingPage : WindowPage
    {
        public NetworkPrinterQuickSettingPage()
        {
            InitializeComponent();
            // Set first so that any close other than through Confirm reports No.
            DialogResult = MessageBoxResult.No;
            // A missing repository yields an empty list rather than an error.
            var printers = ObjectsContainer.GetObject<IClientPrinterRepository>(false)?.GetAll();
            PrinterList.ItemsSource = (printers ?? Enumerable.Empty<ClientPrinter>())
                .Where(o => o.printMode == PrintModeEnum.NetworkPrint && !string.IsNullOrWhiteSpace(o.address))
                .Select(o => new QuickPrinterInfo
                {
                    Ip = o.address.Trim(),
                    Port = NetworkPrinterIpConfigurator.DefaultPort,
                    Title = o.name,
                    SubTitle = o.address.Trim()
                })
                .ToList();
        }

        /// <summary>
        /// The printer picked, null when none was.
        /// </summary>
        public QuickPrinterInfo SelectedPrinter { get; private set; }

        private void Confirm()
        {
            SelectedPrinter = PrinterList.SelectedItem as QuickPrinterInfo;
            // With no row selected, a toast is shown, the window stays open and DialogResult stays
            // No.
            if (SelectedPrinter == null)
            {
                ShowToast("请选择打印机".Localize("PeltaLin.SystemModule"));
                return;
            }
            DialogResult = MessageBoxResult.Yes;
            CloseWindow();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        private void PrinterList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Confirm();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel resets DialogResult to No but leaves SelectedPrinter as it is.
            DialogResult = MessageBoxResult.No;
            CloseWindow();
        }
    }
}
