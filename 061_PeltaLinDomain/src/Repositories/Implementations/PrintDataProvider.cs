/*
 * Builds the list of printer targets for a requested adapter type and print action, reading system
 * settings, user config and several printer repositories. GetSettings passes the adapter type to a
 * builder for that transport (USB, raw Windows queue, network, XPS, GDI, RFID, parallel, serial).
 * Each builder creates a PrintAdapterSettings, sets up only the address lists it needs and fills
 * them. The ticket builders for XPS, USB and total network printing first call
 * GetNetPrintersForCloud, which adds client printers whose rules match the action, and then append
 * printers named in system settings. All builders read through the shared settingRepository field.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using Newtonsoft.Json;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Extensions;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

    public class PrintDataProvider : IPrintSettingsConfiguration
    {
        /// <summary>
        /// Resolved once, when the provider is constructed, and shared by every builder;
        /// GetCloudAddress receives it as a parameter instead.
        /// </summary>
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        /// <summary>
        /// Returns a settings object whose address lists say where the job goes for this adapter
        /// and action. Barcode, GDI and RFID builders ignore the action, while ticket builders
        /// filter on it. An adapter type not listed here gets a bare PrintAdapterSettings in which
        /// no address list has been created.
        /// </summary>
        public PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType, PrintAction printAction)
        {
            switch (printAdapterType)
            {
                case PrintAdapterType.USBBarcodePrinter:
                    return GetUsbSettings(printAction);
                case PrintAdapterType.USBTicketPrinter:
                    return GetTicketUsbSettings(printAction);
                case PrintAdapterType.RawBarcodePrinter:
                    return GetRawSettings();
                case PrintAdapterType.RawTicketPrinter:
                    return GetTicketRawSettings(printAction);
                case PrintAdapterType.NetBarcodePrinter:
                    return GetNetSettings();
                case PrintAdapterType.NetTicketPrinter:
                    return GetTicketNetSettings(printAction);
                case PrintAdapterType.XpsPrinter:
                    return GetXpsSettings(printAction);
                case PrintAdapterType.GDIPrinter:
                    return GetGDISettings();
                // The Windows-driver RFID adapter reuses the raw ticket builder, so it prints to
                // the same Windows queue names that raw ticket printing uses.
                case PrintAdapterType.WindowsDriveRFIDPrintAdapter:
                    return GetTicketRawSettings(printAction);
                case PrintAdapterType.RFIDPrinter:
                    return GetRFIDSettings();
                case PrintAdapterType.ParallelTicketPrinter:
                    return GetTicketParallelSettings(printAction);
                case PrintAdapterType.SerialTicketPrinter:
                    return GetTicketSerialSettings(printAction);
                case PrintAdapterType.AutoSerialParallelTicketPrinter:
                    return GetTicketAutoSerialParallelSettings(printAction);
                default:
                    return new PrintAdapterSettings();
            }
        }

        /// <summary>
        /// XpsPrinters is created before GetNetPrintersForCloud runs, because the DrivePrint branch
        /// of that method appends to this list instead of creating it.
        /// </summary>
        private PrintAdapterSettings GetXpsSettings(PrintAction printAction)
        {
            var settings = new PrintAdapterSettings { AutoOpenCashBox = false, XpsPrinters = new List<WindowsPrinterAddress>(), PrinterType = PrinterType.XpsPrinter };
            // Cloud-rule printers in driver mode come first; the printers named in settings below
            // are appended after them. The KitchenTicket case discards this object entirely.
            GetNetPrintersForCloud(settings, printAction, PrintModeEnum.DrivePrint);
            string windowsPrinterName = "";
            switch (printAction)
            {
                // For these sales-style actions the general Windows printer and the wholesale
                // printer are two separate checks. With wholesale mode on and both printers
                // enabled and named, two total printers are added, the general one first.
                case PrintAction.Warehousing:
                case PrintAction.NoSettlementOrder:
                case PrintAction.Ticket:
                case PrintAction.WholesaleConsumption:
                case PrintAction.Print:
                case PrintAction.Reprint:
                    if (settingRepository.EqualsValue(SystemSettingKey.EnableWindowsPrint, "1", ""))
                    {
                        windowsPrinterName = settingRepository.GetValue(SystemSettingKey.WindowsPrinterName, "");
                        if (!string.IsNullOrEmpty(windowsPrinterName))
                        {
                            settings.XpsPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinterName, IsTotalPrinter = true });
                        }
                    }
                    if (PosClientContext.UseWholesaleMode && settingRepository.EqualsValue(SystemSettingKey.IsEnableWholesaleWindowsPrint, "1", ""))
                    {
                        windowsPrinterName = settingRepository.GetValue(SystemSettingKey.WholesaleWindowsPrinterName, "");
                        if (!string.IsNullOrEmpty(windowsPrinterName))
                        {
                            settings.XpsPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinterName, IsTotalPrinter = true });
                        }
                    }
                    break;
                // Edit and Label add nothing beyond any cloud-rule printers already collected.
                case PrintAction.Edit:
                case PrintAction.Label:
                    break;
                case PrintAction.KitchenTicket:
                    // Replaces the settings built above with the kitchen driver settings, so any
                    // cloud-rule XPS printers found earlier are dropped for kitchen tickets.
                    settings = GetKitchenDriveSettings(printAction);
                    break;
                case PrintAction.KitchenDrivePrint:
                    windowsPrinterName = settingRepository.GetValue(SystemSettingKey.KitchenCollationDriverPrintName, "");
                    if (!string.IsNullOrEmpty(windowsPrinterName))
                    {
                        settings.XpsPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinterName, IsTotalPrinter = true });
                    }
                    break;
                // The finance flag decides the target. When it is empty and Windows printing is
                // enabled, the general Windows printer is used. When it equals "1", the dedicated
                // finance printer is used. Any other non-empty value adds no printer in this
                // switch.
                case PrintAction.PrintFinanceTicket:
                    if (string.IsNullOrEmpty(settingRepository.GetValue(SystemSettingKey.IsEnableFinanceDrivePrint, ""))
                        && settingRepository.EqualsValue(SystemSettingKey.EnableWindowsPrint, "1", ""))
                    {
                        windowsPrinterName = settingRepository.GetValue(SystemSettingKey.WindowsPrinterName, "");
                        if (!string.IsNullOrEmpty(windowsPrinterName))
                        {
                            settings.XpsPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinterName, IsTotalPrinter = true });
                        }
                    }
                    else if (settingRepository.EqualsValue(SystemSettingKey.IsEnableFinanceDrivePrint, "1", ""))
                    {
                        windowsPrinterName = settingRepository.GetValue(SystemSettingKey.FinanceDrivePrintName, "");
                        if (!string.IsNullOrEmpty(windowsPrinterName))
                        {
                            settings.XpsPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinterName, IsTotalPrinter = true });
                        }
                    }
                    break;
            }
            return settings;
        }

        /// <summary>
        /// Only the Label action gets printers; every other action returns an empty USB list with
        /// AutoOpenCashBox set. A stored device path takes priority over name matching.
        /// </summary>
        private PrintAdapterSettings GetUsbSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = true, UsbPrinters = new List<UsbPrinterAddress>(), PrinterType = PrinterType.UsbPrinter };

            if (printAction == PrintAction.Label)
            {
                string usbPrintRegistryKey = settingRepository.GetValue(SystemSettingKey.UsbPrintRealRegistryKey, "");
                if (!string.IsNullOrEmpty(usbPrintRegistryKey))
                {
                    // A path that contains "d31" switches the label direction to landscape;
                    // otherwise LabelDirection keeps whatever default PrintAdapterSettings gives
                    // it.
                    if (usbPrintRegistryKey.Contains("d31"))
                        settings.LabelDirection = (int)PrintDirectionEnum.Landscape;

                    settings.UsbPrinters.Add(new UsbPrinterAddress { DevicePath = usbPrintRegistryKey });
                }
                else
                {
                    string usbPrintName = settingRepository.GetValue(SystemSettingKey.UsbPrintName, "");
                    if (!string.IsNullOrEmpty(usbPrintName))
                    {
                        // Removes every "%||%" separator, so a stored name made of several parts
                        // is joined into one string before matching.
                        usbPrintName = usbPrintName.Replace("%||%", "");
                        string[] paths = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid);
                        if (paths != null)
                        {
                            foreach (string path in paths)
                            {
                                // Matching is case-insensitive substring search, and every
                                // enumerated device path that matches is added, so two connected
                                // devices whose paths both contain the name both receive the
                                // label.
                                if (path.ToUpper().Contains(usbPrintName.ToUpper()))
                                {
                                    // The landscape check is made again per matched path; if any
                                    // matched path contains the marker, the whole settings object
                                    // becomes landscape.
                                    if (path.Contains("d31"))
                                        settings.LabelDirection = (int)PrintDirectionEnum.Landscape;

                                    settings.UsbPrinters.Add(new UsbPrinterAddress { DevicePath = path });
                                }
                            }
                        }
                    }
                }
            }
            return settings;
        }

        /// <summary>
        /// Collects cashier USB ticket printers. Cloud-rule USB printers are gathered first, and
        /// the cashier name and device-path settings are then resolved against a fresh SetupAPI
        /// enumeration.
        /// </summary>
        private PrintAdapterSettings GetTicketUsbSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = true, UsbPrinters = new List<UsbPrinterAddress>(), PrinterType = PrinterType.UsbPrinter };
            // When matching rules exist, the USBPrint branch replaces UsbPrinters with a new list.
            // Because this happens before the AddRange below, the cashier printers still land in
            // the list that is returned.
            GetNetPrintersForCloud(settings, printAction, PrintModeEnum.USBPrint);
            string[] paths = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid);

            string usbPrintName = settingRepository.GetValue(SystemSettingKey.CashierUsbPrinterName, "");
            string usbPrintRegistryKey = settingRepository.GetValue(SystemSettingKey.CashierUsbPrinterDevicePathList, "");
            var usbPrinterAddresses = SetUsbPrinter(usbPrintName, usbPrintRegistryKey, paths);
            if (usbPrinterAddresses != null && usbPrinterAddresses.Any())
            {
                // Only the cashier printers are marked as total printers; addresses from client
                // printer rules keep their default flag.
                usbPrinterAddresses.ForEach(o => o.IsTotalPrinter = true);
                settings.UsbPrinters.AddRange(usbPrinterAddresses);
            }
            return settings;
        }

        /// <summary>
        /// Turns a stored printer name and a "%||%"-separated list of identifiers into device
        /// paths. All name matches are added, then at most one identifier match. The result is
        /// never null but may be empty, and the same path can appear twice when both parts match
        /// it. A null path array yields an empty result.
        /// </summary>
        private IEnumerable<UsbPrinterAddress> SetUsbPrinter(string usbPrintName, string usbPrintRegistryKey, string[] paths)
        {
            List<UsbPrinterAddress> usbPrinterAddresses = new List<UsbPrinterAddress>();
            if (!string.IsNullOrEmpty(usbPrintName))
            {
                if (paths != null)
                {
                    foreach (string path in paths)
                    {
                        // Each path has "#" replaced by "\" and is upper-cased before the
                        // containment test, while the stored name is used exactly as given.
                        if (path.Replace("#", "\\").ToUpper().Contains(usbPrintName))
                        {
                            usbPrinterAddresses.Add(new UsbPrinterAddress { DevicePath = path });
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(usbPrintRegistryKey))
            {
                // Splitting drops empty segments and Distinct removes repeats. For example,
                // "A%||%%||%A%||%B" becomes A and B.
                var vidpidList = usbPrintRegistryKey.Split(new string[] { "%||%" }, StringSplitOptions.RemoveEmptyEntries).Distinct();
                if (vidpidList != null && vidpidList.Count() > 0 && paths != null && paths.Count() > 0)
                {
                    // Identifiers are tried in stored order. The first one found inside any device
                    // path, compared without regard to case, adds that single path and ends the
                    // loop. If A matches nothing and B matches path P, the result gains only P.
                    foreach (var vidpid in vidpidList)
                    {
                        var path = paths.FirstOrDefault(o => o != null && o.IndexOf(vidpid, StringComparison.CurrentCultureIgnoreCase) >= 0);
                        if (string.IsNullOrEmpty(path))
                            continue;

                        usbPrinterAddresses.Add(new UsbPrinterAddress { DevicePath = path });
                        break;
                    }
                }
            }
            return usbPrinterAddresses;
        }

        /// <summary>
        /// Fills the ParallelPrinters list, which the caller must already have created. In fixed
        /// mode only the configured port is added. In auto mode the detected ports are added
        /// instead, without the configured one.
        /// </summary>
        private void InnerGetTicketParallelSettings(PrintAdapterSettings settings, bool autoSerialParallel)
        {
            string parallelPortName = settingRepository.GetValue(SystemSettingKey.CurrentParallelPortName, "");
            if (autoSerialParallel)
            {
                // Auto-detection runs only when the auto-determine setting equals "1"; otherwise
                // auto mode adds no parallel port at all.
                if (settingRepository.EqualsValue(SystemSettingKey.AutoDeterminePrinterPortName, "1", "1"))
                {
                    var parallelPortList = ParallelPrinterHelper.GetUsableDeviceList();
                    foreach (var portName in parallelPortList)
                    {
                        // With no configured port every usable port is added. With one configured,
                        // say LPT1, detected ports LPT1 and LPT2 yield only LPT2, compared without
                        // regard to case.
                        if (string.IsNullOrEmpty(parallelPortName) || !string.Equals(portName, parallelPortName, StringComparison.OrdinalIgnoreCase))
                            settings.ParallelPrinters.Add(new SerialPortPrinterAddress { PortName = portName });
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(parallelPortName))
                {
                    settings.ParallelPrinters.Add(new SerialPortPrinterAddress { PortName = parallelPortName });
                }
            }
        }

        private PrintAdapterSettings GetTicketParallelSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = false, ParallelPrinters = new List<SerialPortPrinterAddress>() };
            if (printAction == PrintAction.Warehousing || printAction == PrintAction.NoSettlementOrder || printAction == PrintAction.Ticket
                || printAction == PrintAction.WholesaleConsumption || printAction == PrintAction.KitchenTicket || printAction == PrintAction.PrintFinanceTicket)
            {
                InnerGetTicketParallelSettings(settings, false);
            }
            return settings;
        }

        /// <summary>
        /// Fills SerialPortPrinters, which the caller must have created. The fixed branch uses the
        /// configured port and baud rate, and the auto branch uses detected ports with the baud
        /// rate the driver reports.
        /// </summary>
        private void InnerGetTicketSerialSettings(PrintAdapterSettings settings, bool autoSerialParallel)
        {
            string serialPortName = this.settingRepository.GetValue(SystemSettingKey.SerialPortName, "");
            string serialBaudRate = this.settingRepository.GetValue(SystemSettingKey.SerialBaudRate, "");
            int localBaudRate = 0;
            // A configured port with a missing, unparsable or non-positive baud setting falls back
            // to 9600. With no port configured the baud setting is never parsed and localBaudRate
            // stays 0.
            if (!string.IsNullOrEmpty(serialPortName) && (!int.TryParse(serialBaudRate, out localBaudRate) || localBaudRate <= 0))
                localBaudRate = 9600;

            if (autoSerialParallel)
            {
                if (this.settingRepository.EqualsValue(SystemSettingKey.AutoDeterminePrinterPortName, "1", "1"))
                {
                    string[] names = SerialPrinterHelper.GetDeviceIds();
                    if (names != null && names.Length != 0)
                    {
                        // One driver baud rate is read up front and applied to every detected
                        // port.
                        int driverBaudRate = SerialPrinterHelper.GetDeviceBaudRate();
                        foreach (var portName in names)
                        {
                            // A detected port is skipped only when it matches the configured port
                            // and the configured baud equals the driver's. With COM1 at 9600
                            // configured and a driver rate of 9600, COM1 is skipped and COM2
                            // added; with a driver rate of 115200 both are added at 115200.
                            if (string.IsNullOrEmpty(serialPortName) || !string.Equals(serialPortName, portName, StringComparison.OrdinalIgnoreCase) || localBaudRate != driverBaudRate)
                                settings.SerialPortPrinters.Add(new SerialPortPrinterAddress { PortName = portName, BaudRate = driverBaudRate });
                        }
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(serialPortName))
                {
                    settings.SerialPortPrinters.Add(new SerialPortPrinterAddress { PortName = serialPortName, BaudRate = localBaudRate });
                }
            }
        }

        /// <summary>
        /// Serial and parallel builders serve only the six ticket-style actions listed; any other
        /// action returns an empty list. Neither sets PrinterType.
        /// </summary>
        private PrintAdapterSettings GetTicketSerialSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = false, SerialPortPrinters = new List<SerialPortPrinterAddress>() };
            if (printAction == PrintAction.Warehousing || printAction == PrintAction.NoSettlementOrder || printAction == PrintAction.Ticket
                || printAction == PrintAction.WholesaleConsumption || printAction == PrintAction.KitchenTicket || printAction == PrintAction.PrintFinanceTicket)
            {
                InnerGetTicketSerialSettings(settings, false);
            }
            return settings;
        }

        /// <summary>
        /// Both lists are created here because the two inner helpers each append to one of them.
        /// Parallel ports are listed first, then serial ports.
        /// </summary>
        private PrintAdapterSettings GetTicketAutoSerialParallelSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = false, ParallelPrinters = new List<SerialPortPrinterAddress>(), SerialPortPrinters = new List<SerialPortPrinterAddress>() };
            if (printAction == PrintAction.Warehousing || printAction == PrintAction.NoSettlementOrder || printAction == PrintAction.Ticket
                || printAction == PrintAction.WholesaleConsumption || printAction == PrintAction.KitchenTicket || printAction == PrintAction.PrintFinanceTicket)
            {
                InnerGetTicketParallelSettings(settings, true);
                InnerGetTicketSerialSettings(settings, true);
            }
            return settings;
        }

        /// <summary>
        /// Called from the XPS builder for kitchen tickets. A user config flag equal to "1" chooses
        /// the XPS list; otherwise raw Windows queues are used. Both kinds set Beep and leave the
        /// cash box closed.
        /// </summary>
        private PrintAdapterSettings GetKitchenDriveSettings(PrintAction printAction)
        {
            bool UseXps = false;
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            if (userConfigRepository.EqualsValueFromDb(UserConfigKeys.KitchenDrivePrintUseXps, "1", "0"))
                UseXps = true;

            PrintAdapterSettings settings = UseXps ? new PrintAdapterSettings { AutoOpenCashBox = false, XpsPrinters = new List<WindowsPrinterAddress>(), PrinterType = PrinterType.XpsPrinter, Beep = true }
                : new PrintAdapterSettings { AutoOpenCashBox = false, RawPrinters = new List<WindowsPrinterAddress>(), PrinterType = PrinterType.RawPrinter, Beep = true };
            // The main kitchen driver printer is added only for KitchenTicket, while the user
            // printers below are added for any action passed in.
            if (printAction == PrintAction.KitchenTicket)
            {
                string kitchenDrivePrintName = settingRepository.GetValue(SystemSettingKey.KitchenDrivePrintName, "");
                if (!string.IsNullOrEmpty(kitchenDrivePrintName))
                {
                    if (UseXps)
                        settings.XpsPrinters.Add(new WindowsPrinterAddress { PrinterName = kitchenDrivePrintName });
                    else
                        settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = kitchenDrivePrintName });
                }
            }

            IUserPrinterRepository repository = ObjectsContainer.GetObject<IUserPrinterRepository>(false);

            List<PeltaLin.Domain.Objects.UserPrinter> list = repository.GetAll(true);
            // Only user printers in driver print mode with a non-blank driver name are added,
            // after the main kitchen printer.
            foreach (PeltaLin.Domain.Objects.UserPrinter printer in list)
            {
                if (!string.IsNullOrWhiteSpace(printer.DrivePrintName) && printer.PrintMode == PrintModeEnum.DrivePrint)
                {
                    if (UseXps)
                        settings.XpsPrinters.Add(new WindowsPrinterAddress { PrinterName = printer.DrivePrintName });
                    else
                        settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = printer.DrivePrintName });
                }
            }
            return settings;
        }

        /// <summary>
        /// Returns null when no cloud type is configured or the value matches neither recognised
        /// option. Both options read the serial number from the same setting, and only the first
        /// option also reads a key.
        /// </summary>
        private static CloudPrinterAddress GetCloudAddress(ISystemSettingRepository settingRepository)
        {
            string ticketCloudPrint = settingRepository.GetValue(SystemSettingKey.TicketCloudPrint, "");
            CloudPrinterAddress cloudPrinterAddress = null;
            if (!string.IsNullOrEmpty(ticketCloudPrint))
            {
                if (ticketCloudPrint == "飞鹅打印机")
                {
                    cloudPrinterAddress = new CloudPrinterAddress();
                    cloudPrinterAddress.Type = "Feie";
                    cloudPrinterAddress.Sn = settingRepository.GetValue(SystemSettingKey.FeiECloudPrintSn, "");
                    cloudPrinterAddress.Key = settingRepository.GetValue(SystemSettingKey.FeiECloudPrintKey, "");
                }
                else if (ticketCloudPrint == "芯烨打印机")
                {
                    cloudPrinterAddress = new CloudPrinterAddress();
                    cloudPrinterAddress.Type = "Xprinter";
                    cloudPrinterAddress.Sn = settingRepository.GetValue(SystemSettingKey.FeiECloudPrintSn, "");
                }
            }
            return cloudPrinterAddress;
        }

        private PrintAdapterSettings GetTicketCloudSetting(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings();
            settings.CloudPrinters = new List<CloudPrinterAddress>();
            CloudPrinterAddress cloudPrinterAddress = GetCloudAddress(settingRepository);
            if (cloudPrinterAddress != null) settings.CloudPrinters.Add(cloudPrinterAddress);
            return settings;
        }

        /// <summary>
        /// Barcode network targets: the configured ticket print address, then every network-mode
        /// label printer from the repository, all on port 9100.
        /// </summary>
        private PrintAdapterSettings GetNetSettings()
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = true, NetPrinters = new List<NetPrinterAddress>(), PrinterType = PrinterType.NetPrinter };
            string ticketPrintAddress = settingRepository.GetValue(SystemSettingKey.TicketPrintAddress, "");
            if (!string.IsNullOrEmpty(ticketPrintAddress))
                settings.NetPrinters.Add(new NetPrinterAddress { Address = ticketPrintAddress, Port = 9100 });

            IUserLabelPrinterRepository repository = ObjectsContainer.GetObject<IUserLabelPrinterRepository>(false);

            List<PeltaLin.Domain.Objects.UserLabelPrinter> list = repository.GetAllUserLabelPrinters(true, PrintModeEnum.NetworkPrint);
            if (list != null && list.Count > 0)
            {
                list.ForEach(T =>
                {
                    settings.NetPrinters.Add(new NetPrinterAddress { Address = T.Address, Port = 9100 });
                });
            }
            return settings;
        }

        /// <summary>
        /// Exactly one settings source feeds the raw barcode list. When the label-print-ticket flag
        /// equals "1", the label printer name is used; otherwise the general Windows printer is
        /// used. A blank name leaves the list empty.
        /// </summary>
        private PrintAdapterSettings GetRawSettings()
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = true, RawPrinters = new List<WindowsPrinterAddress>(), PrinterType = PrinterType.RawPrinter };
            if (settingRepository.EqualsValue(SystemSettingKey.IsWindowLabelPrintTicket, "1", ""))
            {
                string windowsLabelPrinterName = settingRepository.GetValue(SystemSettingKey.WindowsLabelPrinterName, "");
                if (!string.IsNullOrEmpty(windowsLabelPrinterName))
                    settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsLabelPrinterName });
            }
            else
            {
                string windowsPrinter = settingRepository.GetValue(SystemSettingKey.WindowsPrinter, "");
                if (!string.IsNullOrEmpty(windowsPrinter))
                    settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinter });
            }
            return settings;
        }

        /// <summary>
        /// Unlike the raw builder, the driver-mode label printers from the repository are added
        /// whether or not the label-print-ticket flag is set, so the list can hold the flagged
        /// printer plus all of them.
        /// </summary>
        private PrintAdapterSettings GetGDISettings()
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = true, GDIPrinters = new List<WindowsPrinterAddress>(), PrinterType = PrinterType.GDIPrinter };
            if (settingRepository.EqualsValue(SystemSettingKey.IsWindowLabelPrintTicket, "1", ""))
            {
                string windowsLabelPrinterName = settingRepository.GetValue(SystemSettingKey.WindowsLabelPrinterName, "");
                if (!string.IsNullOrEmpty(windowsLabelPrinterName))
                    settings.GDIPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsLabelPrinterName });
            }

            IUserLabelPrinterRepository repository = ObjectsContainer.GetObject<IUserLabelPrinterRepository>(false);
            List<PeltaLin.Domain.Objects.UserLabelPrinter> labelPrinters = repository.GetAllUserLabelPrinters(true, PrintModeEnum.DrivePrint);
            if (labelPrinters != null && labelPrinters.Count > 0)
            {
                labelPrinters.ForEach(T =>
                {
                    settings.GDIPrinters.Add(new WindowsPrinterAddress { PrinterName = T.DrivePrintName });
                });
            }
            return settings;
        }

        private PrintAdapterSettings GetRFIDSettings()
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // Convert.ToInt32 throws a FormatException when the stored version is text that is not
            // a whole number, so a bad config value stops the build here.
            int rFIDVersion = Convert.ToInt32(userConfigRepository.GetValue(UserConfigKeys.RFIDPrintVersion, "0"));
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = true, RFIDPrinters = new List<WindowsRFIDPrinterAddress>(), PrinterType = PrinterType.RFIDPrinter };
            string windowsPrinter = settingRepository.GetValue(SystemSettingKey.RFIDPrinterName, "");
            if (!string.IsNullOrEmpty(windowsPrinter))
                settings.RFIDPrinters.Add(new WindowsRFIDPrinterAddress { PrinterName = windowsPrinter, RFIDVersion = rFIDVersion });

            return settings;
        }

        /// <summary>
        /// Raw Windows-queue tickets. Finance tickets follow the same flag rules as the XPS
        /// builder. Every other action takes the wholesale printer first when wholesale mode is on,
        /// then the general Windows printer, and both may be added.
        /// </summary>
        private PrintAdapterSettings GetTicketRawSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = true, RawPrinters = new List<WindowsPrinterAddress>(), PrinterType = PrinterType.RawPrinter };
            string windowsPrinter = "";
            switch (printAction)
            {
                case PrintAction.PrintFinanceTicket:
                    if (string.IsNullOrEmpty(settingRepository.GetValue(SystemSettingKey.IsEnableFinanceDrivePrint, ""))
                        && settingRepository.EqualsValue(SystemSettingKey.EnableWindowsPrint, "1", ""))
                    {
                        windowsPrinter = settingRepository.GetValue(SystemSettingKey.WindowsPrinterName, "");
                        if (!string.IsNullOrEmpty(windowsPrinter))
                            settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinter });
                    }
                    else if (settingRepository.EqualsValue(SystemSettingKey.IsEnableFinanceDrivePrint, "1", ""))
                    {
                        windowsPrinter = settingRepository.GetValue(SystemSettingKey.FinanceDrivePrintName, "");
                        if (!string.IsNullOrEmpty(windowsPrinter))
                            settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinter });
                    }
                    break;
                default:
                    if (PosClientContext.UseWholesaleMode)
                    {
                        windowsPrinter = settingRepository.GetValue(SystemSettingKey.WholesaleWindowsPrinterName, "");
                        if (!string.IsNullOrEmpty(windowsPrinter))
                            settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinter });
                    }
                    // Added even when wholesale mode has already added a printer; if both settings
                    // name the same queue, it appears twice.
                    windowsPrinter = settingRepository.GetValue(SystemSettingKey.WindowsPrinterName, "");
                    if (!string.IsNullOrEmpty(windowsPrinter))
                        settings.RawPrinters.Add(new WindowsPrinterAddress { PrinterName = windowsPrinter });
                    break;
            }
            return settings;
        }

        /// <summary>
        /// Only KitchenTicket adds printers; any other action returns empty network and cloud lists
        /// with Beep set. The main kitchen printer is either one cloud printer or one network
        /// address, followed by every user printer.
        /// </summary>
        private PrintAdapterSettings GetKitchenNetSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings { AutoOpenCashBox = false, NetPrinters = new List<NetPrinterAddress>(), CloudPrinters = new List<CloudPrinterAddress>(), PrinterType = PrinterType.NetPrinter, Beep = true };
            if (printAction == PrintAction.KitchenTicket)
            {
                string kitchenPrinterIsCloud = settingRepository.GetValue(SystemSettingKey.KitchenPrinterIsCloud, "");
                if (kitchenPrinterIsCloud == "1")
                {
                    string cloudPrinter = settingRepository.GetValue(SystemSettingKey.KitchenPrinterCloudSetting, "");
                    if (!string.IsNullOrEmpty(cloudPrinter))
                    {
                        // The JSON setting is read again for parsing. A null parse result or a
                        // null address from ToAddress adds nothing.
                        CloudPrint target = JsonHelper.ToObject<CloudPrint>(settingRepository.GetValue(SystemSettingKey.KitchenPrinterCloudSetting, ""));
                        if (target != null)
                        {
                            var ad = target.ToAddress();
                            if (ad != null)
                                settings.CloudPrinters.Add(ad);
                        }
                    }
                }
                else
                {
                    string kitchenPrintAddress = settingRepository.GetValue(SystemSettingKey.KitchenPrintAddress, "");
                    if (!string.IsNullOrEmpty(kitchenPrintAddress))
                        settings.NetPrinters.Add(new NetPrinterAddress { Address = kitchenPrintAddress, Port = 9100 });
                }

                IUserPrinterRepository repository = ObjectsContainer.GetObject<IUserPrinterRepository>(false);

                List<PeltaLin.Domain.Objects.UserPrinter> list = repository.GetAll(true);
                if (list != null && list.Count > 0)
                {
                    list.ForEach(o =>
                    {
                        // User printers in cloud mode contribute their cloud address. All others
                        // go through the device-type switch, which maps 0, 2 and 3 to summary
                        // cash, kitchen and collation devices and skips any other value.
                        if (o.PrintMode == PrintModeEnum.CloudPrint)
                        {
                            CloudPrint cloudPrint = o.CloudPrint;
                            if (cloudPrint != null)
                            {
                                var ad = cloudPrint.ToAddress();
                                if (ad != null)
                                    settings.CloudPrinters.Add(ad);
                            }
                        }
                        else
                        {
                            switch (o.DeviceType)
                            {
                                case 0:
                                    List<NetPrinterAddress> reserveAddress = new List<NetPrinterAddress>();
                                    reserveAddress.Add(new NetPrinterAddress { Address = o.ReserveAddress, Port = 9100, DeviceType = TicketPrinterDevice.SummaryCash });
                                    // Each device type carries its reserve address to the
                                    // caller.
                                    settings.NetPrinters.Add(new NetPrinterAddress { Address = o.Address, ReserveDevices = reserveAddress, Port = 9100, DeviceType = TicketPrinterDevice.SummaryCash });
                                    break;
                                case 2:
                                    List<NetPrinterAddress> reserveAddress1 = new List<NetPrinterAddress>();
                                    reserveAddress1.Add(new NetPrinterAddress { Address = o.ReserveAddress, Port = 9100, DeviceType = TicketPrinterDevice.KitchenPrint });
                                    settings.NetPrinters.Add(new NetPrinterAddress { Address = o.Address, ReserveDevices = reserveAddress1, Port = 9100, DeviceType = TicketPrinterDevice.KitchenPrint });
                                    break;
                                case 3:
                                    List<NetPrinterAddress> reserveAddress2 = new List<NetPrinterAddress>();
                                    reserveAddress2.Add(new NetPrinterAddress { Address = o.ReserveAddress, Port = 9100, DeviceType = TicketPrinterDevice.Collation });
                                    settings.NetPrinters.Add(new NetPrinterAddress { Address = o.Address, ReserveDevices = reserveAddress2, Port = 9100, DeviceType = TicketPrinterDevice.Collation });
                                    break;
                            }

                        }
                    });
                }
            }

            return settings;
        }

        /// <summary>
        /// Kitchen tickets use the kitchen network builder; every other action uses the
        /// total-printer builder.
        /// </summary>
        private PrintAdapterSettings GetTicketNetSettings(PrintAction printAction)
        {
            if (printAction == PrintAction.KitchenTicket)
                return GetKitchenNetSettings(printAction);

            var settings = GetTotalNetSettings(printAction);
            return settings;
        }

        /// <summary>
        /// Cloud-rule network printers are added first. One total printer then follows, found in
        /// this order: the finance address (only for finance tickets), the cloud printer when
        /// ticket cloud printing is on, and otherwise the cashier address.
        /// </summary>
        private PrintAdapterSettings GetTotalNetSettings(PrintAction printAction)
        {
            PrintAdapterSettings settings = new PrintAdapterSettings
            {
                AutoOpenCashBox = false,
                NetPrinters = new List<NetPrinterAddress>(),
                CloudPrinters = new List<CloudPrinterAddress>(),
                PrinterType = PrinterType.NetPrinter
            };

            GetNetPrintersForCloud(settings, printAction);

            string ipAddress = "";
            if (printAction == PrintAction.PrintFinanceTicket)
                ipAddress = settingRepository.GetValue(SystemSettingKey.FinanceNetPrintAddress, "");
            // A configured finance address skips the cloud and cashier checks. For a non-finance
            // action with cloud printing off, a cashier address becomes the single IsTotalPrinter
            // entry on port 9100.
            if (string.IsNullOrEmpty(ipAddress))
            {
                if (settingRepository.EqualsValue(SystemSettingKey.TicketCloudPrintIsOpen, "1", ""))
                {
                    var cloudPrinterAddress = GetCloudAddress(settingRepository);
                    if (cloudPrinterAddress != null)
                        settings.CloudPrinters.Add(cloudPrinterAddress);
                }
                else
                {
                    ipAddress = settingRepository.GetValue(SystemSettingKey.CashierNetPrintAddress, "");
                }
            }
            if (!string.IsNullOrEmpty(ipAddress))
            {
                settings.NetPrinters.Add(new NetPrinterAddress { Address = ipAddress, Port = 9100, IsTotalPrinter = true });
            }

            return settings;
        }

        /// <summary>
        /// Adds printers from the client printer repository whose mode equals printModeEnum and
        /// whose type rules include the numeric code chosen for this action. The network branch
        /// appends to NetPrinters and the driver branch to XpsPrinters, both of which the caller
        /// must have created. The USB branch creates UsbPrinters itself.
        /// </summary>
        private void GetNetPrintersForCloud(PrintAdapterSettings printAdapter, PrintAction printAction, PrintModeEnum printModeEnum = PrintModeEnum.NetworkPrint)
        {
            // An action not listed leaves the code null, so it is matched only against rules that
            // compare equal to null.
            int? clientPrintType = null;
            switch (printAction)
            {
                case PrintAction.NoSettlementOrder:
                    clientPrintType = 0;
                    break;

                case PrintAction.PrintFinanceTicket:
                    clientPrintType = 1;
                    break;

                case PrintAction.Warehousing:
                    clientPrintType = 3;
                    break;

                case PrintAction.Ticket:
                    clientPrintType = 4;
                    break;

                case PrintAction.WholesaleConsumption:
                    clientPrintType = 5;
                    break;

                case PrintAction.Reprint:
                    clientPrintType = 6;
                    break;

                case PrintAction.PrintKitchenCollation:
                    clientPrintType = 8;
                    break;

                case PrintAction.KitchenSerial:
                    clientPrintType = 9;
                    break;

            }

            var clientPrinterRepository = ObjectsContainer.GetObject<IClientPrinterRepository>(false);
            IEnumerable<ClientPrinter> printers = clientPrinterRepository.GetAll();
            // A printer with no type rules, or whose rule list is null, is excluded because the
            // null-conditional result is not true.
            printers = printers?.Where(o => o.printMode == printModeEnum && o.clientPrintTypeRule?.Any(p => p.clientPrintType == clientPrintType) == true);
            if (printers?.Any() == true)
            {
                switch (printModeEnum)
                {
                    case PrintModeEnum.NetworkPrint:
                        List<NetPrinterAddress> netPrinterAddresses = new List<NetPrinterAddress>();
                        foreach (var item in printers)
                        {
                            if (string.IsNullOrEmpty(item.address))
                                continue;

                            netPrinterAddresses.Add(new NetPrinterAddress
                            {
                                Address = item.address,
                                Port = 9100,
                                RestaurantAreaUids = item.restaurantArea?.Split(',').Select(o => Convert.ToInt64(o)),
                                OrderSources = item.printOrderTypeRule?.Where(o => o.enable == 1).Select(o => Convert.ToInt32(o.printOrderType)),
                                PrintSortType = item.printSortType,
                                PrintSize = item.printSize,
                                IsPrintDifTasteInSameProduct = item.isPrintDifTasteInSameProduct,
                            });
                        }
                        printAdapter.NetPrinters.AddRange(netPrinterAddresses);
                        break;

                    case PrintModeEnum.DrivePrint:
                        List<WindowsPrinterAddress> windowsPrinterAddresses = new List<WindowsPrinterAddress>();
                        foreach (var item in printers)
                        {
                            if (string.IsNullOrEmpty(item.drivePrintName))
                                continue;

                            // Driver-mode entries carry the same area, order-source, sort, size
                            // and taste options as network entries, but they have no port.
                            windowsPrinterAddresses.Add(new WindowsPrinterAddress
                            {
                                PrinterName = item.drivePrintName,
                                RestaurantAreaUids = item.restaurantArea?.Split(',').Select(o => Convert.ToInt64(o)),
                                OrderSources = item.printOrderTypeRule?.Where(o => o.enable == 1).Select(o => Convert.ToInt32(o.printOrderType)),
                                PrintSortType = item.printSortType,
                                PrintSize = item.printSize,
                                IsPrintDifTasteInSameProduct = item.isPrintDifTasteInSameProduct,
                            });
                        }
                        printAdapter.XpsPrinters.AddRange(windowsPrinterAddresses);
                        break;

                    case PrintModeEnum.USBPrint:
                        // The USB list is replaced here, before the paths are enumerated, and the
                        // enumeration happens once for all printers.
                        printAdapter.UsbPrinters = new List<UsbPrinterAddress>();
                        string[] paths = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid);
                        foreach (var printer in printers)
                        {
                            // Each printer resolves its own name and identifier list against the
                            // shared paths. Its routing options are then copied onto every address
                            // it produced, so the same options apply to all of its matched
                            // devices.
                            var usbPrinterAddresses = SetUsbPrinter(printer.usbPrintName, printer.usbPrintRegistryKey, paths);
                            if (usbPrinterAddresses != null && usbPrinterAddresses.Any())
                            {
                                foreach (var item in usbPrinterAddresses)
                                {

                                    item.RestaurantAreaUids = printer.restaurantArea?.Split(',').Select(o => Convert.ToInt64(o));
                                    item.OrderSources = printer.printOrderTypeRule?.Where(o => o.enable == 1).Select(o => Convert.ToInt32(o.printOrderType));
                                    item.PrintSortType = printer.printSortType;
                                    item.PrintSize = printer.printSize;
                                    item.IsPrintDifTasteInSameProduct = printer.isPrintDifTasteInSameProduct;
                                }
                                printAdapter.UsbPrinters.AddRange(usbPrinterAddresses);
                            }

                        }
                        break;
                }
            }
        }
    }
}
