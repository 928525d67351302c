/*
 * Code-behind for a dialog page that edits one receipt printer device, whose DataContext is
 * expected to be a TicketPrintDeviceItemViewModel. The view model keeps the saved Address apart
 * from the NewAddress being edited, and only the confirm button copies one into the other. A test
 * print builds a small two-line template document and passes it to the print service. The service
 * receives this page as its settings source, and GetSettings turns the view model's PrintMode and
 * address fields into PrintAdapterSettings for a network, Windows driver or USB printer.
 */
namespace PeltaLin.SystemModule.Settings.Config
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
    using PeltaLin.UIKit.Controls;

    /// <summary>
    /// TicketPrintSettingForCloudPage.xaml 的交互逻辑
    /// </summary>
    public partial class TicketPrintSettingForCloudPage : WindowPage, IPrintSettingsConfiguration
    {
        public TicketPrintSettingForCloudPage()
        {
            this.InitializeComponent();
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reports the cancel click to the data report service. The window then closes without
            // touching Address, so any edit left in NewAddress is discarded.
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.系统, "小票设备设置取消=click".Localize());
            this.CloseWindow();
        }

        private void btnSure_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.系统, "小票设备设置确定=click".Localize());
            if (this.DataContext is TicketPrintDeviceItemViewModel)
            {
                var vm = this.DataContext as TicketPrintDeviceItemViewModel;
                // Committing NewAddress here is the only point where an edited address becomes the
                // saved Address.
                vm.Address = vm.NewAddress;
            }
            this.CloseWindow();
        }

        /// <summary>
        /// 小票打印测试
        /// </summary>
        /// <returns>打印是否成功</returns>
        public bool TestPrint()
        {
            var success = false;

            var deviceName = string.Empty;
            var btnTestDeviceName = string.Empty;
            try
            {
                // When the DataContext is not the expected view model, nothing is printed, no
                // alert is shown, and the method returns false.
                var settings = this.DataContext as TicketPrintDeviceItemViewModel;
                if (settings != null)
                {
                    var tempSetting = (DataContext as TicketPrintDeviceItemViewModel);
                    deviceName = tempSetting.ClientPrinter.name;
                    btnTestDeviceName = tempSetting.AddressOrDrivePrintName;
                    var printService = PrintServiceFactory.Create();
                        // Passing this page as the settings provider lets the service build
                        // printers from the page's current, unconfirmed edits. If no printers come
                        // back, the method ends silently without an alert.
                        var printerList = printService.CreatePrintersWithSettings(PrintAction.All, this);
                        if (printerList != null && printerList.Any())
                        {
                            // 构造测试打印文档
                            var formatter = new TemplateFormatter();
                            PrintTask task = new PrintTask
                            {
                                Id = Guid.NewGuid().ToString("N"),
                                PrintDocument = new PeltalinPrintDocument
                                {
                                    CommonProperty = new CommonProperty { Description = "小票设备连接测试！".Localize() }
                                },
                                PrintAction = PrintAction.All
                            };
                            // The document body is a root element with two children: a
                            // double-height and double-width title, followed by a plain line that
                            // names the device and its address or driver name.
                            task.PrintDocument.Node = new TemplateElement { Elements = new List<TemplateElement>() };
                            task.PrintDocument.Node.Elements.Add(new TemplateElement { ElementType = TemplateElementType.DoubleTallWideText, Content = string.Format("{0}打印测试\r\n\r\n".Localize(), deviceName) });
                            task.PrintDocument.Node.Elements.Add(new TemplateElement { ElementType = TemplateElementType.Text, Content = string.Format("设备：{0}（{1}）打印测试页\r\n\r\n\r\n".Localize(), deviceName, btnTestDeviceName) });
                            // Rows are produced from the element tree by TemplateFormatter and are
                            // what the print service receives alongside the tree.
                            task.PrintDocument.Rows = formatter.RowFormat(task.PrintDocument.Node, false);

                            printService.AddPrintTask(task, printerList);
                            // The alert only confirms that the task was queued, not that anything
                            // was printed. It is owned by this page so that it opens over the
                            // dialog.
                            IMessageController messager = InstanceFactory.Current.GetInstance<IMessageController>();
                            messager.SetOwner(this);
                            messager.Alert(string.Format("{0}打印测试已执行，请查看小票机输出打印测试页，若未输入请检查打印连接与设置情况\r\n".Localize(), deviceName), null);
                        }
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or queuing the test task is logged asynchronously
                // and is not shown to the user.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                success = false;
            }
            return success;
        }

        private void btnTest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.系统, "小票设备设置测试小票机=click".Localize());
            this.TestPrint();         
        }

        /// <summary>
        /// Returns null when the DataContext is not a TicketPrintDeviceItemViewModel. Otherwise it
        /// builds settings with empty printer lists and fills at most one list, depending on
        /// PrintMode. A PrintMode other than 0, 2 or 3 returns settings with no printer entries and
        /// PrinterType left at its default.
        /// </summary>
        public PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType, PrintAction printAction)
        {
            if (this.DataContext is TicketPrintDeviceItemViewModel)
            {
                var setting = this.DataContext as TicketPrintDeviceItemViewModel;
                var config = new PrintAdapterSettings
                {
                    AutoOpenCashBox = false,
                    RawPrinters = new List<WindowsPrinterAddress>(),
                    NetPrinters = new List<NetPrinterAddress>(),
                    UsbPrinters = new List<UsbPrinterAddress>(),
                    Beep = true
                };

                var printDeviceType = TicketPrinterDevice.General;
                // Mode 0 uses NewAddress rather than Address, so a test print reaches the address
                // being typed before it is confirmed. The port is fixed at 9100.
                if (setting.PrintMode == 0)
                {
                    config.PrinterType = PrinterType.NetPrinter;
                    var netPrinter = new NetPrinterAddress
                    {
                        Address = setting.NewAddress,
                        DeviceType = printDeviceType,
                        Port = 9100
                    };
                    config.NetPrinters.Add(netPrinter);
                }
                else if (setting.PrintMode == 2)
                {
                    config.PrinterType = PrinterType.RawPrinter;
                    var rawPrinter = new WindowsPrinterAddress()
                    {
                        PrinterName = setting.DrivePrintName
                    };
                    config.RawPrinters.Add(rawPrinter);
                }
                else if (setting.PrintMode == 3)
                {
                    config.PrinterType = PrinterType.UsbPrinter;
                    // Collects the device paths of present devices that expose the USB printer
                    // interface class. These paths are matched against the saved vid/pid keys
                    // below.
                    var devicePathArray = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid, null);
                    var vidpidKeyStr = setting.UsbPrintRegistryKey;
                    if (!string.IsNullOrEmpty(vidpidKeyStr))
                    {
                        // 基于vidpid尝试匹配USB打印机
                        var deviceIdKeys = vidpidKeyStr.Split(new[] { "%||%" }, StringSplitOptions.RemoveEmptyEntries).Distinct();
                        if (deviceIdKeys != null && deviceIdKeys.Count() > 0 && devicePathArray != null && devicePathArray.Count() > 0)
                        {
                            foreach (var vidpid in deviceIdKeys)
                            {
                                // A key matches the first device path that contains it, ignoring
                                // case. The first key with any match wins and the loop breaks, so
                                // no more than one USB printer is configured. If nothing matches,
                                // UsbPrinters stays empty.
                                var deviceId = devicePathArray.FirstOrDefault(o => o != null && o.IndexOf(vidpid, StringComparison.CurrentCultureIgnoreCase) >= 0);
                                if (string.IsNullOrEmpty(deviceId))
                                {
                                    continue;
                                }

                                config.UsbPrinters.Add(new UsbPrinterAddress { DevicePath = deviceId });
                                break;
                            }
                        }
                    }
                }

                return config;
            }

            return null;
        }
    }
}
