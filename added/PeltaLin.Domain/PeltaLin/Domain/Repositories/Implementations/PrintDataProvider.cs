namespace PeltaLin.Domain.Repositories.Implementations
{
    using PeltaLin.Core.Json;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The till's printer settings for the device framework (PrintAdapterFactory asks it per adapter
    /// type and print action): every printer comes from the shop's system settings. Label actions
    /// get the label printers, ticket and kitchen actions the ticket printers; an adapter type that
    /// has nothing for the action gets settings with empty lists. Written here because the part's
    /// PrintDataProvider (061) is written against other PrintAction/PrintAdapterType members.
    /// </summary>
    public class PrintDataProvider : IPrintSettingsConfiguration
    {
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType, PrintAction printAction)
        {
            bool label = printAction == PrintAction.Label;
            bool ticket = IsTicketAction(printAction);
            switch (printAdapterType)
            {
                case PrintAdapterType.USBBarcodePrinter:
                    return label ? GetUsbLabelSettings() : Empty(PrinterType.UsbPrinter);
                case PrintAdapterType.USBTicketPrinter:
                    return ticket ? GetTicketUsbSettings() : Empty(PrinterType.UsbPrinter);
                case PrintAdapterType.NetBarcodePrinter:
                    return label ? GetNetLabelSettings() : Empty(PrinterType.NetPrinter);
                case PrintAdapterType.NetTicketPrinter:
                    if (printAction == PrintAction.KitchenTicket)
                        return GetKitchenNetSettings();
                    return ticket ? GetTotalNetSettings() : Empty(PrinterType.NetPrinter);
                case PrintAdapterType.RawBarcodePrinter:
                    return label ? GetRawLabelSettings() : Empty(PrinterType.RawPrinter);
                case PrintAdapterType.GDIPrinter:
                    return label ? GetGDILabelSettings() : Empty(PrinterType.GDIPrinter);
                case PrintAdapterType.RFIDPrinter:
                    return label ? GetRFIDSettings() : Empty(PrinterType.RFIDPrinter);
                case PrintAdapterType.XpsPrinter:
                    // The factory builds raw ticket printers from this entry's RawPrinters.
                    if (printAction == PrintAction.KitchenTicket)
                        return GetWindowsPrinterSettings(settingRepository.GetValue(SystemSettingKey.KitchenDrivePrintName, ""));
                    return ticket ? GetTicketRawSettings() : Empty(PrinterType.RawPrinter);
                case PrintAdapterType.ParallelTicketPrinter:
                    {
                        var settings = new PrintAdapterSettings { AutoOpenCashBox = false, ParallelPrinters = new List<SerialPortPrinterAddress>() };
                        if (ticket)
                            AddParallelPrinters(settings, false);
                        return settings;
                    }
                case PrintAdapterType.SerialTicketPrinter:
                    {
                        var settings = new PrintAdapterSettings { AutoOpenCashBox = false, SerialPortPrinters = new List<SerialPortPrinterAddress>() };
                        if (ticket)
                            AddSerialPrinters(settings, false);
                        return settings;
                    }
                case PrintAdapterType.AutoSerialParallelTicketPrinter:
                    {
                        var settings = new PrintAdapterSettings { AutoOpenCashBox = false, ParallelPrinters = new List<SerialPortPrinterAddress>(), SerialPortPrinters = new List<SerialPortPrinterAddress>() };
                        if (ticket)
                        {
                            AddParallelPrinters(settings, true);
                            AddSerialPrinters(settings, true);
                        }
                        return settings;
                    }
                default:
                    return new PrintAdapterSettings();
            }
        }

        private static bool IsTicketAction(PrintAction printAction)
        {
            switch (printAction)
            {
                case PrintAction.None:
                case PrintAction.Ticket:
                case PrintAction.KitchenTicket:
                case PrintAction.ShipTicket:
                case PrintAction.WebOrderReceiveTicket:
                case PrintAction.PreOrderTicket:
                case PrintAction.BillTicket:
                case PrintAction.InvoiceTicket:
                case PrintAction.OpenCashBoxAndPrintPaper:
                    return true;
                default:
                    return false;
            }
        }

        private static PrintAdapterSettings Empty(PrinterType printerType)
        {
            return new PrintAdapterSettings
            {
                PrinterType = printerType,
                NetPrinters = new List<NetPrinterAddress>(),
                UsbPrinters = new List<UsbPrinterAddress>(),
                RawPrinters = new List<WindowsPrinterAddress>(),
                GDIPrinters = new List<WindowsPrinterAddress>(),
                RFIDPrinters = new List<WindowsRFIDPrinterAddress>(),
                CloudPrinters = new List<CloudPrinterAddress>()
            };
        }

        private static string[] GetUsbDevicePaths()
        {
            return SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid, null);
        }

        private PrintAdapterSettings GetUsbLabelSettings()
        {
            var settings = Empty(PrinterType.UsbPrinter);
            settings.AutoOpenCashBox = true;
            string registryKey = settingRepository.GetValue(SystemSettingKey.UsbPrintRealRegistryKey, "");
            if (!string.IsNullOrEmpty(registryKey))
            {
                settings.UsbPrinters.Add(new UsbPrinterAddress { DevicePath = registryKey });
                return settings;
            }
            // The stored name keeps its "%||%" separators out and is matched in the present
            // device paths, ignoring case.
            string usbPrintName = settingRepository.GetValue(SystemSettingKey.UsbPrintName, "").Replace("%||%", "");
            if (!string.IsNullOrEmpty(usbPrintName))
            {
                foreach (string path in GetUsbDevicePaths() ?? new string[0])
                {
                    if (path != null && path.IndexOf(usbPrintName, StringComparison.OrdinalIgnoreCase) >= 0)
                        settings.UsbPrinters.Add(new UsbPrinterAddress { DevicePath = path });
                }
            }
            return settings;
        }

        private PrintAdapterSettings GetTicketUsbSettings()
        {
            var settings = Empty(PrinterType.UsbPrinter);
            settings.AutoOpenCashBox = true;
            string usbPrintName = settingRepository.GetValue(SystemSettingKey.CashierUsbPrinterName, "");
            // "%||%"-joined device path pieces; the first one found among the present devices wins.
            string pathList = settingRepository.GetValue(SystemSettingKey.CashierUsbPrinterDevicePathList, "");
            if (string.IsNullOrEmpty(usbPrintName) && string.IsNullOrEmpty(pathList))
                return settings;

            string[] paths = GetUsbDevicePaths() ?? new string[0];
            if (!string.IsNullOrEmpty(usbPrintName))
            {
                foreach (string path in paths)
                {
                    if (path != null && path.Replace("#", "\\").ToUpper().Contains(usbPrintName.ToUpper()))
                        settings.UsbPrinters.Add(new UsbPrinterAddress { DevicePath = path });
                }
            }
            foreach (var piece in pathList.Split(new[] { "%||%" }, StringSplitOptions.RemoveEmptyEntries).Distinct())
            {
                string path = paths.FirstOrDefault(o => o != null && o.IndexOf(piece, StringComparison.CurrentCultureIgnoreCase) >= 0);
                if (!string.IsNullOrEmpty(path))
                {
                    if (!settings.UsbPrinters.Any(o => o.DevicePath == path))
                        settings.UsbPrinters.Add(new UsbPrinterAddress { DevicePath = path });
                    break;
                }
            }
            return settings;
        }

        private PrintAdapterSettings GetNetLabelSettings()
        {
            var settings = Empty(PrinterType.NetPrinter);
            settings.AutoOpenCashBox = true;
            string address = settingRepository.GetValue(SystemSettingKey.TicketPrintAddress, "");
            if (!string.IsNullOrEmpty(address))
                settings.NetPrinters.Add(new NetPrinterAddress { Address = address, Port = 9100 });
            return settings;
        }

        /// <summary>
        /// The cashier's receipt printer: the cloud printer when cloud printing is on, else the
        /// cashier network address.
        /// </summary>
        private PrintAdapterSettings GetTotalNetSettings()
        {
            var settings = Empty(PrinterType.NetPrinter);
            if (settingRepository.EqualsValue(SystemSettingKey.TicketCloudPrintIsOpen, "1", ""))
            {
                var cloud = GetCloudAddress();
                if (cloud != null)
                    settings.CloudPrinters.Add(cloud);
                return settings;
            }
            string address = settingRepository.GetValue(SystemSettingKey.CashierNetPrintAddress, "");
            if (!string.IsNullOrEmpty(address))
                settings.NetPrinters.Add(new NetPrinterAddress { Address = address, Port = 9100, IsTotalPrinter = true });
            return settings;
        }

        private PrintAdapterSettings GetKitchenNetSettings()
        {
            var settings = Empty(PrinterType.NetPrinter);
            settings.Beep = true;
            if (settingRepository.EqualsValue(SystemSettingKey.KitchenPrinterIsCloud, "1", ""))
            {
                var cloudPrint = JsonHelper.ToObjectOrDefault<CloudPrint>(settingRepository.GetValue(SystemSettingKey.KitchenPrinterCloudSetting, ""));
                var address = cloudPrint == null ? null : cloudPrint.ToAddress();
                if (address != null)
                    settings.CloudPrinters.Add(address);
            }
            else
            {
                string address = settingRepository.GetValue(SystemSettingKey.KitchenPrintAddress, "");
                if (!string.IsNullOrEmpty(address))
                    settings.NetPrinters.Add(new NetPrinterAddress { Address = address, Port = 9100 });
            }
            // The store's network kitchen printers (userPrinter) besides the kitchen printer of the
            // settings; each prints what its products send it.
            var userPrinters = ObjectsContainer.GetObject<IUserPrinterRepository>(false)?.GetAll(true) ?? new List<UserPrinter>();
            foreach (var printer in userPrinters.Where(o => o.PrintMode != PrintModeEnum.CloudPrint && o.DeviceType != (int)DeviceType.KDS))
            {
                if (!settings.NetPrinters.Any(o => o.Address == printer.Address))
                    settings.NetPrinters.Add(new NetPrinterAddress { Address = printer.Address, Port = 9100 });
            }
            return settings;
        }

        /// <summary>
        /// Null when no cloud printer type is set or the stored name is neither known type.
        /// </summary>
        private CloudPrinterAddress GetCloudAddress()
        {
            var cloudPrint = new CloudPrint
            {
                Name = settingRepository.GetValue(SystemSettingKey.TicketCloudPrint, ""),
                SN = settingRepository.GetValue(SystemSettingKey.FeiECloudPrintSn, ""),
                Key = settingRepository.GetValue(SystemSettingKey.FeiECloudPrintKey, "")
            };
            return cloudPrint.ToAddress();
        }

        private PrintAdapterSettings GetRawLabelSettings()
        {
            // With ticket printing on the label printer only that printer is used.
            if (settingRepository.EqualsValue(SystemSettingKey.IsWindowLabelPrintTicket, "1", ""))
                return GetWindowsPrinterSettings(settingRepository.GetValue(SystemSettingKey.WindowsLabelPrinterName, ""));
            return GetWindowsPrinterSettings(settingRepository.GetValue(SystemSettingKey.WindowsPrinter, ""));
        }

        private PrintAdapterSettings GetGDILabelSettings()
        {
            var settings = Empty(PrinterType.GDIPrinter);
            settings.AutoOpenCashBox = true;
            if (settingRepository.EqualsValue(SystemSettingKey.IsWindowLabelPrintTicket, "1", ""))
            {
                string name = settingRepository.GetValue(SystemSettingKey.WindowsLabelPrinterName, "");
                if (!string.IsNullOrEmpty(name))
                    settings.GDIPrinters.Add(new WindowsPrinterAddress { PrinterName = name });
            }
            return settings;
        }

        private PrintAdapterSettings GetRFIDSettings()
        {
            var settings = Empty(PrinterType.RFIDPrinter);
            settings.AutoOpenCashBox = true;
            // For RFID printers the name is the SDK type; the print head version is a user option.
            string name = settingRepository.GetValue(SystemSettingKey.RFIDPrinterName, "");
            if (!string.IsNullOrEmpty(name))
            {
                int version = Convert.ToInt32(ObjectsContainer.GetObject<IUserConfigRepository>(false).GetValue(UserConfigKeys.RFIDPrintVersion, "0"));
                settings.RFIDPrinters.Add(new WindowsRFIDPrinterAddress { PrinterName = name, RFIDVersion = version });
            }
            return settings;
        }

        /// <summary>
        /// In wholesale mode the wholesale Windows printer comes first, then the till's Windows
        /// printer; both may print.
        /// </summary>
        private PrintAdapterSettings GetTicketRawSettings()
        {
            var settings = GetWindowsPrinterSettings(PosClientContext.UseWholesaleMode ? settingRepository.GetValue(SystemSettingKey.WholesaleWindowsPrinterName, "") : null);
            string name = settingRepository.GetValue(SystemSettingKey.WindowsPrinterName, "");
            if (!string.IsNullOrEmpty(name))
                settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = name });
            return settings;
        }

        private static PrintAdapterSettings GetWindowsPrinterSettings(string printerName)
        {
            var settings = Empty(PrinterType.RawPrinter);
            settings.AutoOpenCashBox = true;
            if (!string.IsNullOrEmpty(printerName))
                settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = printerName });
            return settings;
        }

        /// <summary>
        /// Auto mode (AutoDeterminePrinterPortName, on unless set to another value) lists every
        /// usable parallel port but the configured one; otherwise only the configured port is used.
        /// </summary>
        private void AddParallelPrinters(PrintAdapterSettings settings, bool autoSerialParallel)
        {
            string portName = settingRepository.GetValue(SystemSettingKey.CurrentParallelPortName, "");
            if (autoSerialParallel)
            {
                if (settingRepository.EqualsValue(SystemSettingKey.AutoDeterminePrinterPortName, "1", "1"))
                {
                    foreach (var port in ParallelPrinterHelper.GetUsableDeviceList())
                    {
                        if (string.IsNullOrEmpty(portName) || !string.Equals(port, portName, StringComparison.OrdinalIgnoreCase))
                            settings.ParallelPrinters.Add(new SerialPortPrinterAddress { PortName = port });
                    }
                }
            }
            else if (!string.IsNullOrEmpty(portName))
            {
                settings.ParallelPrinters.Add(new SerialPortPrinterAddress { PortName = portName });
            }
        }

        /// <summary>
        /// The configured port gets its stored baud rate, or 9600 when that is missing or not
        /// positive; auto mode lists the detected ports at the driver's rate.
        /// </summary>
        private void AddSerialPrinters(PrintAdapterSettings settings, bool autoSerialParallel)
        {
            string portName = settingRepository.GetValue(SystemSettingKey.SerialPortName, "");
            int baudRate;
            if (!int.TryParse(settingRepository.GetValue(SystemSettingKey.SerialBaudRate, ""), out baudRate) || baudRate <= 0)
                baudRate = 9600;
            if (autoSerialParallel)
            {
                if (settingRepository.EqualsValue(SystemSettingKey.AutoDeterminePrinterPortName, "1", "1"))
                {
                    string[] names = SerialPrinterHelper.GetDeviceIds();
                    if (names != null && names.Length != 0)
                    {
                        int driverBaudRate = SerialPrinterHelper.GetDeviceBaudRate();
                        foreach (var name in names)
                        {
                            if (string.IsNullOrEmpty(portName) || !string.Equals(portName, name, StringComparison.OrdinalIgnoreCase) || baudRate != driverBaudRate)
                                settings.SerialPortPrinters.Add(new SerialPortPrinterAddress { PortName = name, BaudRate = driverBaudRate });
                        }
                    }
                }
            }
            else if (!string.IsNullOrEmpty(portName))
            {
                settings.SerialPortPrinters.Add(new SerialPortPrinterAddress { PortName = portName, BaudRate = baudRate });
            }
        }
    }
}
