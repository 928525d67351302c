/*
 * Turns printer configuration into lists of IPrintAdapter objects. CreateCommandPrinters and
 * CreateDrivePrinters read one PrintAdapterSettings and walk its address lists in a fixed order.
 * CreatePrintersWithSettings instead asks an IPrintSettingsConfiguration for a separate settings
 * object per adapter type and print action, and concatenates what seven per-transport creators
 * return. Each creator builds adapters from the configured addresses, copying address fields onto
 * them and attaching either the shared settings object or a fresh one holding just that address.
 * Null or empty address lists are skipped, so an unconfigured transport adds nothing.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter
{
    /// <summary>
    /// All members are static and the class keeps no fields, so each call builds new adapter
    /// instances and lists.
    /// </summary>
    public class PrintAdapterFactory
    {

        /// <summary>
        /// 按PrintAdapterSettings
        /// RawPrinters, XpsPrinters, NetPrinters, UsbPrinters, ParallelPrinters, SerialPortPrinters创建
        /// </summary>
        public static IEnumerable<IPrintAdapter> CreateCommandPrinters(PrintAdapterSettings settings)
        {
            // List order follows creation order: network, USB, raw, XPS, parallel, then serial.
            // Every adapter built here holds this same settings reference.
            var result = new List<IPrintAdapter>();
            if (settings.NetPrinters != null && settings.NetPrinters.Count > 0)
            {
                CreateNetTicketPrinter(settings, settings.NetPrinters, result);
            }

            // The USB helper sets IsTotalPrinter to true on the shared settings object. When USB
            // addresses exist, the network adapters created just above therefore also see true,
            // because they hold the same reference.
            if (settings.UsbPrinters != null && settings.UsbPrinters.Count > 0)
            {
                CreateUsbTicketPrinter(settings, settings.UsbPrinters, result);
            }

            if (settings.RawPrinters != null && settings.RawPrinters.Count > 0)
            {
                CreateRawTicketPrinter(settings, settings.RawPrinters, result);
            }

            if (settings.XpsPrinters != null && settings.XpsPrinters.Count > 0)
            {
                CreateXpsTicketPrinter(settings, settings.XpsPrinters, result);
            }

            if (settings.ParallelPrinters != null && settings.ParallelPrinters.Count > 0)
            {
                CreateParallelTicketPrinter(settings, settings.ParallelPrinters, result);
            }

            if (settings.SerialPortPrinters != null && settings.SerialPortPrinters.Count > 0)
            {
                CreateSerialTicketPrinter(settings, settings.SerialPortPrinters, result);
            }


            return result;
        }

        /// <summary>
        /// 按PrintAdapterSettings
        /// XpsPrinters创建打印机
        /// </summary> 
        public static IEnumerable<IPrintAdapter> CreateDrivePrinters(PrintAdapterSettings settings)
        {
            var result = new List<IPrintAdapter>();

            // Only XpsPrinters is read. A settings object with just network, USB or serial entries
            // yields an empty list.
            if (settings.XpsPrinters != null && settings.XpsPrinters.Count > 0)
            {
                CreateXpsTicketPrinter(settings, settings.XpsPrinters, result);
            }

            return result;
        }

        /// <summary>
        /// 按IPrintSettingsConfiguration配置创建打印机
        /// </summary>
        internal static IEnumerable<IPrintAdapter> CreatePrintersWithSettings(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            // This early return also guards CreateXpsPrinter, CreateParallelPrinter,
            // CreateSerialPrinter and CreateAutoSerialParalletPrinter, which call
            // config.GetSettings without checking config themselves.
            if (config == null)
            {
                return result;
            }

            // Each creator queries config on its own, so one action can draw adapters from several
            // transports. The order of these calls fixes the result order: raw, network, USB, XPS,
            // parallel, serial, then auto serial/parallel.
            result.AddRange(CreateRawPrinter(action, config));
            result.AddRange(CreateNetPrinter(action, config));
            result.AddRange(CreateUsbPrinter(action, config));
            result.AddRange(CreateXpsPrinter(action, config));
            result.AddRange(CreateParallelPrinter(action, config));
            result.AddRange(CreateSerialPrinter(action, config));
            result.AddRange(CreateAutoSerialParalletPrinter(action, config));

            return result;
        }


        /// <summary>
        /// 创建USB打印
        /// </summary>
        private static void CreateUsbTicketPrinter(PrintAdapterSettings settings, IEnumerable<UsbPrinterAddress> netPrinters, List<IPrintAdapter> printers)
        {
            // Addresses are taken from settings.UsbPrinters, and every adapter built here holds
            // the same settings reference.
            foreach (var printer in settings.UsbPrinters)
            {

                UsbTicketPrinter ticketPrinter = new UsbTicketPrinter();
                ticketPrinter.DevicePath = printer.DevicePath;
                ticketPrinter.Settings = settings;
                // This writes to the shared object, so IsTotalPrinter becomes true for every
                // adapter holding this settings instance, including adapters other helpers built
                // earlier from it.
                ticketPrinter.Settings.IsTotalPrinter = true;
                printers.Add(ticketPrinter);

            }
        }

        /// <summary>
        /// 创建USB打印机
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateUsbPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            if (config == null)
            {
                return result;
            }
            PrintAdapterSettings settings;
            // Label builds barcode adapters from USBBarcodePrinter settings, and the eight
            // ticket-style actions use USBTicketPrinter settings. Any other action, such as All or
            // PetBeautyList, returns an empty list.
            switch (action)
            {
                case PrintAction.Label:
                    settings = config.GetSettings(PrintAdapterType.USBBarcodePrinter, action);
                    if (settings != null && settings.UsbPrinters != null && settings.UsbPrinters.Count > 0)
                    {
                        foreach (var p in settings.UsbPrinters)
                        {
                            UsbBarcodePrinter printer = new UsbBarcodePrinter();
                            printer.DevicePath = p.DevicePath;
                            // Barcode adapters share the looked-up settings and, unlike the ticket
                            // path, leave its IsTotalPrinter untouched.
                            printer.Settings = settings;
                            result.Add(printer);
                        }
                    }
                    break;
                case PrintAction.None:
                case PrintAction.Ticket:
                case PrintAction.KitchenTicket://厨房联
                case PrintAction.ShipTicket:
                case PrintAction.WebOrderReceiveTicket:
                case PrintAction.PreOrderTicket:
                case PrintAction.BillTicket:
                case PrintAction.InvoiceTicket:
                    settings = config.GetSettings(PrintAdapterType.USBTicketPrinter, action);

                    if (settings != null && settings.UsbPrinters != null && settings.UsbPrinters.Count > 0)
                    {
                        CreateUsbTicketPrinter(settings, settings.UsbPrinters, result);
                    }

                    break;
            }
            return result;
        }


        /// <summary>
        /// 创建以太网打印机
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateNetPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            if (config == null)
            {
                return result;
            }

            PrintAdapterSettings settings;
            // Label yields barcode adapters. KitchenTicket shares one settings object across its
            // adapters and builds backup chains. The other seven ticket-style actions give each
            // address its own settings without backups. Any other action adds nothing.
            switch (action)
            {
                case PrintAction.Label:
                    settings = config.GetSettings(PrintAdapterType.NetBarcodePrinter, action);
                    if (settings != null && settings.NetPrinters != null && settings.NetPrinters.Count > 0)
                    {
                        foreach (var p in settings.NetPrinters)
                        {
                            NetBarcodePrinter printer = new NetBarcodePrinter();
                            printer.Address = p.Address;
                            printer.Port = p.Port;
                            printer.Settings = settings;
                            result.Add(printer);
                        }
                    }
                    break;
                case PrintAction.KitchenTicket:
                    settings = config.GetSettings(PrintAdapterType.NetTicketPrinter, action);
                    if (settings != null)
                    {
                        if (settings.NetPrinters != null && settings.NetPrinters.Count > 0)
                        {
                            // Goes through CreateNetTicketPrinter so that each address's
                            // ReserveDevices become backup adapters attached to it, rather than
                            // extra entries in the result.
                            CreateNetTicketPrinter(settings, settings.NetPrinters, result);
                        }
                        if (settings.CloudPrinters != null && settings.CloudPrinters.Count > 0)
                        {
                            foreach (var printer in settings.CloudPrinters)
                            {
                                // Type is matched by exact, case-sensitive string equality, so any
                                // other value, including null, adds no adapter. Cloud adapters are
                                // built from the serial number alone and receive no Settings.
                                if (printer.Type == "Feie")
                                {
                                    var feiPrinter = new FeieCloudPrinter(printer.Sn);
                                    result.Add(feiPrinter);
                                }
                                else if (printer.Type == "Xprinter")
                                {
                                    var xprinter = new XprinterCloudPrinter(printer.Sn);
                                    result.Add(xprinter);
                                }
                            }
                        }
                    }
                    break;
                case PrintAction.None:
                case PrintAction.Ticket:
                case PrintAction.ShipTicket:
                case PrintAction.WebOrderReceiveTicket:
                case PrintAction.PreOrderTicket:
                case PrintAction.BillTicket:
                case PrintAction.InvoiceTicket:
                    settings = config.GetSettings(PrintAdapterType.NetTicketPrinter, action);
                    if (settings != null)
                    {
                        if (settings.NetPrinters != null && settings.NetPrinters.Count > 0)
                        {
                            // Each address gets a fresh PrintAdapterSettings holding only that
                            // address and its own IsTotalPrinter flag, so these adapters share no
                            // settings state. ReserveDevices is not read on this path.
                            foreach (var printer in settings.NetPrinters)
                            {
                                var xpsTicketPrinter = new NetTicketPrinter();
                                xpsTicketPrinter.Address = printer.Address;
                                xpsTicketPrinter.Port = printer.Port;
                                xpsTicketPrinter.Settings = new PrintAdapterSettings()
                                {
                                    NetPrinters = new List<NetPrinterAddress>() { printer },
                                    IsTotalPrinter = printer.IsTotalPrinter
                                };
                                result.Add(xpsTicketPrinter);
                            }
                        }
                        if (settings.CloudPrinters != null && settings.CloudPrinters.Count > 0)
                        {
                            foreach (var printer in settings.CloudPrinters)
                            {
                                if (printer.Type == "Feie")
                                {
                                    var feiPrinter = new FeieCloudPrinter(printer.Sn);
                                    result.Add(feiPrinter);
                                }
                                else if (printer.Type == "Xprinter")
                                {
                                    var xprinter = new XprinterCloudPrinter(printer.Sn);
                                    result.Add(xprinter);
                                }
                            }
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds one NetTicketPrinter per address and recurses into that address's ReserveDevices,
        /// attaching the backups to ReservePrintAdapters instead of the output list. Every adapter
        /// in the tree shares settings. A non-empty id overrides PrintExecutorId, and backups are
        /// passed their primary's PrintExecutorId, so a whole chain carries one executor id
        /// whenever the top adapter's id is non-empty. Example: A with reserves B and C, where B
        /// has reserve D, yields output [A], A.ReservePrintAdapters [B, C] and
        /// B.ReservePrintAdapters [D]. Recursion depth equals the nesting depth of ReserveDevices.
        /// </summary>
        private static void CreateNetTicketPrinter(PrintAdapterSettings settings, IEnumerable<NetPrinterAddress> netPrinters, List<IPrintAdapter> printers, string id = null)
        {
            foreach (var printer in netPrinters)
            {
                var rawTicketPrinter = new NetTicketPrinter();
                rawTicketPrinter.Address = printer.Address;
                rawTicketPrinter.Port = printer.Port;
                rawTicketPrinter.Settings = settings;
                if (!string.IsNullOrEmpty(id))
                {
                    rawTicketPrinter.PrintExecutorId = id;
                }
                printers.Add(rawTicketPrinter);
                //备用设备列表
                if (printer.ReserveDevices != null && printer.ReserveDevices.Any())
                {
                    var tmpPrinters = new List<IPrintAdapter>();
                    CreateNetTicketPrinter(settings, printer.ReserveDevices, tmpPrinters, rawTicketPrinter.PrintExecutorId);
                    rawTicketPrinter.ReservePrintAdapters = tmpPrinters;
                }
            }
        }

        private static void CreateRawTicketPrinter(PrintAdapterSettings settings, IEnumerable<WindowsPrinterAddress> netPrinters, List<IPrintAdapter> printers)
        {
            // Addresses come from settings.RawPrinters. Each RawTicketPrinter gets the PrinterName
            // and the shared settings.
            foreach (var printer in settings.RawPrinters)
            {

                RawTicketPrinter rawTicketPrinter = new RawTicketPrinter();
                rawTicketPrinter.PrinterName = printer.PrinterName;
                rawTicketPrinter.Settings = settings;
                printers.Add(rawTicketPrinter);
            }
        }

        /// <summary>
        /// 创建本地RAW打印机
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateRawPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            if (config == null)
            {
                return result;
            }
            PrintAdapterSettings settings;
            // Label combines three lookups in order: RFID, raw barcode, then GDI barcode. Each
            // adapter keeps the settings from its own lookup, because the variable is reassigned
            // only after that loop finishes.
            switch (action)
            {
                case PrintAction.Label:
                    settings = config.GetSettings(PrintAdapterType.RFIDPrinter, action);
                    if (settings != null && settings.RFIDPrinters != null && settings.RFIDPrinters.Count > 0)
                    {
                        RFIDPrintSDKType sdkType;
                        foreach (var p in settings.RFIDPrinters)
                        {
                            // Enum.TryParse is case-sensitive here and also accepts numeric
                            // strings. A name that fails to parse is skipped without error.
                            if (Enum.TryParse<RFIDPrintSDKType>(p.PrinterName, out sdkType))//p.PrinterName在RFID打印机时代表SDK的类型
                            {
                                result.Add(new RfidBarcodePrinter(sdkType, p.RFIDVersion) { PrinterName = p.PrinterName, Settings = settings });
                            }
                        }
                    }

                    settings = config.GetSettings(PrintAdapterType.RawBarcodePrinter, action);
                    if (settings != null && settings.RawPrinters != null && settings.RawPrinters.Count > 0)
                    {
                        foreach (var p in settings.RawPrinters)
                        {
                            RawBarcodePrinter printer = new RawBarcodePrinter();
                            printer.PrinterName = p.PrinterName;
                            printer.Settings = settings;
                            result.Add(printer);
                        }
                    }
                    settings = config.GetSettings(PrintAdapterType.GDIPrinter, action);
                    if (settings != null && settings.GDIPrinters != null && settings.GDIPrinters.Count > 0)
                    {
                        foreach (var p in settings.GDIPrinters)
                        {
                            result.Add(new GDIBarcodePrinter() { PrinterName = p.PrinterName, Settings = settings });
                        }
                    }
                    break;
                case PrintAction.None:
                case PrintAction.Ticket:
                case PrintAction.ShipTicket:
                case PrintAction.WebOrderReceiveTicket:
                case PrintAction.PreOrderTicket:
                case PrintAction.BillTicket:
                case PrintAction.InvoiceTicket:
                    // Ticket actions other than KitchenTicket look up the XpsPrinter settings but
                    // build adapters only from its RawPrinters list.
                    settings = config.GetSettings(PrintAdapterType.XpsPrinter, action);
                    if (settings != null && settings.RawPrinters != null && settings.RawPrinters.Count > 0)
                    {
                        CreateRawTicketPrinter(settings, settings.RawPrinters, result);
                    }
                    break;
                case PrintAction.KitchenTicket:
                    settings = config.GetSettings(PrintAdapterType.XpsPrinter, action);
                    if (settings != null)
                    {
                        if (settings.RawPrinters != null && settings.RawPrinters.Count > 0)
                        {
                            CreateRawTicketPrinter(settings, settings.RawPrinters, result);
                        }
                        if (settings.XpsPrinters != null && settings.XpsPrinters.Count > 0)
                        {
                            // For KitchenTicket, XPS entries become XpsTicketPrinter adapters
                            // here. CreateXpsPrinter also builds an XpsPrinter from the same
                            // adapter type and action, so CreatePrintersWithSettings can return
                            // two adapters per XPS address when both lookups list it.
                            CreateXpsTicketPrinter(settings, settings.XpsPrinters, result);
                        }
                    }
                    break;
            }

            return result;
        }

        private static IEnumerable<IPrintAdapter> CreateSerialPortPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            string[] portNames = SerialPort.GetPortNames();

            return result;
        }

        private static IEnumerable<IPrintAdapter> CreateTPLPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();

            return result;
        }

        /// <summary>
        /// 创建本地GDI打印机
        /// </summary>
        private static void CreateXpsTicketPrinter(PrintAdapterSettings settings, IEnumerable<WindowsPrinterAddress> printers, List<IPrintAdapter> result)
        {
            // Addresses come from settings.XpsPrinters, and all adapters share that settings
            // object.
            foreach (var printer in settings.XpsPrinters)
            {
                XpsTicketPrinter xpsTicketPrinter = new XpsTicketPrinter();
                xpsTicketPrinter.PrinterName = printer.PrinterName;
                xpsTicketPrinter.Settings = settings;
                result.Add(xpsTicketPrinter);
            }
        }

        /// <summary>
        /// 创建本地GDI打印机
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateXpsPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            switch (action)
            {
                case PrintAction.None:
                    break;
                case PrintAction.All:
                    break;
                case PrintAction.Ticket://默认打印
                    break;
                case PrintAction.Label:
                    break;
                case PrintAction.KitchenTicket:
                    break;
                case PrintAction.PetBeautyList:
                    break;
                case PrintAction.ShipTicket:
                    break;
                case PrintAction.WebOrderReceiveTicket:
                    {
                    }
                    break;
                case PrintAction.PreOrderTicket:
                    break;
                case PrintAction.BillTicket:
                    break;
                case PrintAction.InvoiceTicket:
                    break;

                default:
                    break;
            }
            // The lookup runs for every action, including All, PetBeautyList and Label. config
            // must be non-null, and CreatePrintersWithSettings returns early otherwise.
            var settings = config.GetSettings(PrintAdapterType.XpsPrinter, action);
            if (settings != null && settings.XpsPrinters != null && settings.XpsPrinters.Count > 0)
            {
                foreach (var p in settings.XpsPrinters)
                {
                    XpsPrinter printer = new XpsPrinter();
                    printer.PrinterName = p.PrinterName;
                    // Each XpsPrinter gets a private settings object with only its own address and
                    // IsTotalPrinter flag.
                    printer.Settings = new PrintAdapterSettings()
                    {
                        XpsPrinters = new List<WindowsPrinterAddress>() { p },
                        IsTotalPrinter = p.IsTotalPrinter
                    };
                    result.Add(printer);
                }
            }
            return result;
        }

        /// <summary>
        /// 创建并口打印机
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateParallelPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            switch (action)
            {
                case PrintAction.Ticket:
                    break;
                default:
                    break;
            }
            // Every action queries ParallelTicketPrinter settings, relying on the caller for a
            // non-null config.
            var settings = config.GetSettings(PrintAdapterType.ParallelTicketPrinter, action);
            if (settings != null && settings.ParallelPrinters != null && settings.ParallelPrinters.Count > 0)
            {
                CreateParallelTicketPrinter(settings, settings.ParallelPrinters, result);
            }
            return result;

        }
        /// <summary>
        /// 创建并口静态打印机
        /// </summary>
        private static void CreateParallelTicketPrinter(PrintAdapterSettings settings, IEnumerable<SerialPortPrinterAddress> printAddress, List<IPrintAdapter> printers)
        {
            // A null list adds nothing. Each address's PortName becomes DeviceId, and the address
            // type is SerialPortPrinterAddress here too.
            if (printAddress != null)
            {
                foreach (var printer in printAddress)
                {
                    ParallelTicketPrinter ticketPrinter = new ParallelTicketPrinter();
                    ticketPrinter.DeviceId = printer.PortName;
                    ticketPrinter.Settings = settings;
                    printers.Add(ticketPrinter);
                }
            }
        }


        /// <summary>
        /// 创建串口打印机
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateSerialPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            switch (action)
            {
                case PrintAction.Ticket:
                    break;
                default:
                    break;
            }
            // Every action queries SerialTicketPrinter settings.
            var settings = config.GetSettings(PrintAdapterType.SerialTicketPrinter, action);
            if (settings != null && settings.SerialPortPrinters != null && settings.SerialPortPrinters.Count > 0)
            {
                CreateSerialTicketPrinter(settings, settings.SerialPortPrinters, result);
            }
            return result;

        }
        /// <summary>
        /// 创建串口静态打印机
        /// </summary>
        private static void CreateSerialTicketPrinter(PrintAdapterSettings settings, IEnumerable<SerialPortPrinterAddress> printAddress, List<IPrintAdapter> printers)
        {
            if (printAddress != null)
            {
                foreach (var printer in printAddress)
                {
                    SerialTicketPrinter ticketPrinter = new SerialTicketPrinter();
                    // PortName and BaudRate are copied per address. The settings object is shared
                    // across all serial adapters built from it.
                    ticketPrinter.DeviceId = printer.PortName;
                    ticketPrinter.BaudRate = printer.BaudRate;
                    ticketPrinter.Settings = settings;
                    printers.Add(ticketPrinter);
                }
            }
        }

        /// <summary>
        /// 创建自动串并口识别打印机
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateAutoSerialParalletPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            var result = new List<IPrintAdapter>();
            switch (action)
            {
                case PrintAction.Ticket:
                    break;
                default:
                    break;
            }
            // Unlike the other creators, this builds at most one adapter, which holds both port
            // lists by reference. It is added only if at least one list is non-empty, and it
            // receives no Settings. Example: two parallel entries and no serial entries give one
            // adapter with ParallelPorts set and SerialPorts left unassigned.
            var settings = config.GetSettings(PrintAdapterType.AutoSerialParallelTicketPrinter, action);
            if (settings != null)
            {
                var printer = new AutoSerialParallelTicketPrinter();
                bool has = false;
                if (settings.ParallelPrinters != null && settings.ParallelPrinters.Count > 0)
                {
                    printer.ParallelPorts = settings.ParallelPrinters;
                    has = true;
                }
                if (settings.SerialPortPrinters != null && settings.SerialPortPrinters.Count > 0)
                {
                    printer.SerialPorts = settings.SerialPortPrinters;
                    has = true;
                }
                if (has)
                {
                    result.Add(printer);
                }
            }
            return result;

        }
    }
}
