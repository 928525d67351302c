/*
 * Builds the print adapters for one print action from a settings configuration. The public entry
 * point calls four private builders in turn (raw and GDI, network, USB, then XPS) and joins their
 * results into one list. Each builder asks the configuration for the settings of one adapter type
 * under the given action. It then creates one adapter per printer entry in those settings, copying
 * that entry's connection details and attaching the settings object it was found under. A builder
 * with no case for the action adds nothing, so the caller can get an empty sequence.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters;
using System.IO.Ports;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter
{
    /// <summary>
    /// Stateless factory: every method is static and builds a fresh list on each call, so nothing
    /// is shared between calls except the configuration passed in.
    /// </summary>
    internal class PrintAdapterFactory
    {
        /// <summary>
        /// Returns a concrete List, so the result can be enumerated more than once without
        /// rebuilding the adapters. The order is fixed: raw and GDI adapters first, then network,
        /// USB and XPS.
        /// </summary>
        internal static IEnumerable<IPrintAdapter> CreatePrintersWithSettings(PrintAction action, IPrintSettingsConfiguration config)
        {
            List<IPrintAdapter> printers = new List<IPrintAdapter>();
            // A missing configuration yields an empty list rather than an exception. This early
            // return also protects CreateXpsPrinter, which reads config without checking it for
            // null.
            if (config == null)
                return printers;
            // For example, a Ticket action with two raw printers, one network printer, no USB
            // printers and one XPS printer yields four adapters in the order raw, raw, net, xps.
            printers.AddRange(CreateRawPrinter(action, config));
            printers.AddRange(CreateNetPrinter(action, config));
            printers.AddRange(CreateUsbPrinter(action, config));
            printers.AddRange(CreateXpsPrinter(action, config));

            return printers;

        }

        /// <summary>
        /// Creates USB adapters for Label and Ticket actions only; any other action returns an
        /// empty list. Each adapter is addressed by the DevicePath of its configured entry.
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateUsbPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            List<IPrintAdapter> printers = new List<IPrintAdapter>();
            if (config == null)
                return printers;
            switch (action)
            {
                case PrintAction.Label:
                    // Settings are looked up by both adapter type and action, so the same USB
                    // barcode printer type can carry different settings for different actions.
                    PrintAdapterSettings USBbarcodeSettings = config.GetSettings(PrintAdapterType.USBBarcodePrinter, action);
                    // A null settings object, a null UsbPrinters list or an empty one all skip
                    // creation, so a partly filled configuration adds no adapters instead of
                    // throwing.
                    if (USBbarcodeSettings != null && USBbarcodeSettings.UsbPrinters != null && USBbarcodeSettings.UsbPrinters.Count > 0)
                    {
                        foreach (var printerAddress in USBbarcodeSettings.UsbPrinters)
                        {
                            UsbBarcodePrinter USBbarcodePrinter = new UsbBarcodePrinter();
                            USBbarcodePrinter.DevicePath = printerAddress.DevicePath;
                            // Every adapter in this loop gets the same settings object. Only the
                            // device path differs from one entry to the next.
                            USBbarcodePrinter.Settings = USBbarcodeSettings;
                            printers.Add(USBbarcodePrinter);
                        }
                    }
                    break;
                case PrintAction.Ticket:
                    // Ticket printing uses the USBTicketPrinter settings and builds
                    // UsbTicketPrinter adapters, following the same checks as the label branch.
                    PrintAdapterSettings USBticketSettings = config.GetSettings(PrintAdapterType.USBTicketPrinter, action);
                    if (USBticketSettings != null && USBticketSettings.UsbPrinters != null && USBticketSettings.UsbPrinters.Count > 0)
                    {
                        foreach (var printerAddress in USBticketSettings.UsbPrinters)
                        {
                            UsbTicketPrinter USBticketPrinter = new UsbTicketPrinter();
                            USBticketPrinter.DevicePath = printerAddress.DevicePath;
                            USBticketPrinter.Settings = USBticketSettings;
                            printers.Add(USBticketPrinter);
                        }
                    }
                    break;
            }
            return printers;
        }

        /// <summary>
        /// Creates network adapters for Label, KitchenTicket and Ticket actions. Each adapter takes
        /// the Address and Port of one entry in the NetPrinters list.
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateNetPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            List<IPrintAdapter> printers = new List<IPrintAdapter>();
            if (config == null)
                return printers;
            switch (action)
            {
                case PrintAction.Label:
                    PrintAdapterSettings NetBarcodeSettings = config.GetSettings(PrintAdapterType.NetBarcodePrinter, action);
                    if (NetBarcodeSettings != null && NetBarcodeSettings.NetPrinters != null && NetBarcodeSettings.NetPrinters.Count > 0)
                    {
                        foreach (var printerAddress in NetBarcodeSettings.NetPrinters)
                        {
                            NetBarcodePrinter NetBarcodePrinter = new NetBarcodePrinter();
                            NetBarcodePrinter.Address = printerAddress.Address;
                            NetBarcodePrinter.Port = printerAddress.Port;
                            NetBarcodePrinter.Settings = NetBarcodeSettings;
                            printers.Add(NetBarcodePrinter);
                        }
                    }
                    break;
                // Kitchen tickets reuse the NetTicketPrinter adapter type, but the lookup passes
                // the KitchenTicket action, so they can have settings separate from ordinary
                // tickets.
                case PrintAction.KitchenTicket:
                    PrintAdapterSettings NetKitchenTicketSettings = config.GetSettings(PrintAdapterType.NetTicketPrinter, action);
                    if (NetKitchenTicketSettings != null && NetKitchenTicketSettings.NetPrinters != null && NetKitchenTicketSettings.NetPrinters.Count > 0)
                    {
                        foreach (var printerAddress in NetKitchenTicketSettings.NetPrinters)
                        {
                            // Only entries whose DeviceType is FOODNEWS become adapters here;
                            // entries of any other device type are passed over silently. For
                            // example, three kitchen entries of which one is FOODNEWS produce a
                            // single adapter.
                            switch (printerAddress.DeviceType)
                            {
                                case TicketPrinterDevice.FOODNEWS:
                                    {
                                        NetTicketPrinter NetKitchenPrinter = new NetTicketPrinter();
                                        NetKitchenPrinter.Address = printerAddress.Address;
                                        NetKitchenPrinter.Port = printerAddress.Port;
                                        NetKitchenPrinter.Settings = NetKitchenTicketSettings;
                                        printers.Add(NetKitchenPrinter);
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                // Ordinary tickets build a NetTicketPrinter for every entry, whatever its
                // DeviceType. This differs from the kitchen branch, which filters by device type.
                case PrintAction.Ticket:
                    PrintAdapterSettings NetTicketSettings = config.GetSettings(PrintAdapterType.NetTicketPrinter, action);
                    if (NetTicketSettings != null && NetTicketSettings.NetPrinters != null && NetTicketSettings.NetPrinters.Count > 0)
                    {
                        foreach (var printerAddress in NetTicketSettings.NetPrinters)
                        {
                            NetTicketPrinter NetTicketPrinter = new NetTicketPrinter();
                            NetTicketPrinter.Address = printerAddress.Address;
                            NetTicketPrinter.Port = printerAddress.Port;
                            NetTicketPrinter.Settings = NetTicketSettings;
                            printers.Add(NetTicketPrinter);
                        }
                    }
                    break;
            }
            return printers;
        }

        /// <summary>
        /// Creates adapters addressed by printer name. Label gathers both raw barcode printers and
        /// GDI printers, while Ticket gathers raw ticket printers only.
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateRawPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            List<IPrintAdapter> printers = new List<IPrintAdapter>();
            if (config == null)
                return printers;
            switch (action)
            {
                case PrintAction.Label:
                    PrintAdapterSettings RawBarcodeSettings = config.GetSettings(PrintAdapterType.RawBarcodePrinter, action);
                    if (RawBarcodeSettings != null && RawBarcodeSettings.RawPrinters != null && RawBarcodeSettings.RawPrinters.Count > 0)
                    {
                        foreach (var printerAddress in RawBarcodeSettings.RawPrinters)
                        {
                            RawBarcodePrinter RawBarcodePrinter = new RawBarcodePrinter();
                            RawBarcodePrinter.PrinterName = printerAddress.PrinterName;
                            RawBarcodePrinter.Settings = RawBarcodeSettings;
                            printers.Add(RawBarcodePrinter);
                        }
                    }
                    // GDI printers are checked under Label as well, in a separate lookup from the
                    // raw one. Both groups are added, raw adapters before GDI adapters.
                    PrintAdapterSettings GDIBarcodeSettings = config.GetSettings(PrintAdapterType.GDIPrinter, action);
                    if(GDIBarcodeSettings != null && GDIBarcodeSettings.GDIPrinters != null && GDIBarcodeSettings.GDIPrinters.Count > 0)
                    {
                        foreach (var printerAddress in GDIBarcodeSettings.GDIPrinters)
                        {
                            // Same pattern as the raw loop, written with an object initializer:
                            // the printer name comes from the entry and the settings come from the
                            // GDIPrinter lookup.
                            printers.Add(new GDIBarcodePrinter
                                {
                                    PrinterName = printerAddress.PrinterName,
                                    Settings = GDIBarcodeSettings
                                });
                        }
                    }
                    break;
                // Ticket looks up only the RawTicketPrinter settings. No GDI printers are gathered
                // for tickets.
                case PrintAction.Ticket:
                    PrintAdapterSettings RawTickettSettings = config.GetSettings(PrintAdapterType.RawTicketPrinter, action);
                    if (RawTickettSettings != null && RawTickettSettings.RawPrinters != null && RawTickettSettings.RawPrinters.Count > 0)
                    {
                        foreach (var printerAddress in RawTickettSettings.RawPrinters)
                        {
                            RawTicketPrinter RawTicketPrinter = new RawTicketPrinter();
                            RawTicketPrinter.PrinterName = printerAddress.PrinterName;
                            RawTicketPrinter.Settings = RawTickettSettings;
                            printers.Add(RawTicketPrinter);
                        }
                    }
                    break;
            }

            return printers;
        }

        private static IEnumerable<IPrintAdapter> CreateSerialPortPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            List<IPrintAdapter> printers = new List<IPrintAdapter>();
            string[] ports = SerialPort.GetPortNames();
            switch (action)
            {
                case PrintAction.Label:
                    break;
               
            }
            return printers;
        }

        private static IEnumerable<IPrintAdapter> CreateTPLPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            List<IPrintAdapter> printers = new List<IPrintAdapter>();
            switch (action)
            {
                case PrintAction.Label:
                    break;
            }
            return printers;
        }

        /// <summary>
        /// Creates XPS adapters for Ticket and PetBeautyList actions. Unlike the other builders it
        /// does not check config for null, so it depends on the entry point's early return.
        /// </summary>
        private static IEnumerable<IPrintAdapter> CreateXpsPrinter(PrintAction action, IPrintSettingsConfiguration config)
        {
            List<IPrintAdapter> printers = new List<IPrintAdapter>();
            switch (action)
            {
                case PrintAction.Ticket:
                    // Both XPS branches query the same XpsPrinter adapter type, but under
                    // different actions, so each action can name its own set of XPS printers.
                    PrintAdapterSettings xpsSettings = config.GetSettings(PrintAdapterType.XpsPrinter, action);
                    if (xpsSettings != null && xpsSettings.XpsPrinters != null && xpsSettings.XpsPrinters.Count > 0)
                    {
                        foreach (var printerAddress in xpsSettings.XpsPrinters)
                        {
                            XpsTicketPrinter XpsTicketPrinter = new XpsTicketPrinter();
                            XpsTicketPrinter.PrinterName = printerAddress.PrinterName;
                            XpsTicketPrinter.Settings = xpsSettings;
                            printers.Add(XpsTicketPrinter);
                        }
                    }
                    break;
                // PetBeautyList builds plain XpsPrinter adapters, while Ticket builds
                // XpsTicketPrinter adapters, even though both take their printer names from the
                // same XpsPrinters list.
                case PrintAction.PetBeautyList:
                    PrintAdapterSettings xpsSettings1 = config.GetSettings(PrintAdapterType.XpsPrinter, action);
                    if (xpsSettings1 != null && xpsSettings1.XpsPrinters != null && xpsSettings1.XpsPrinters.Count > 0)
                    {
                        foreach (var printerAddress in xpsSettings1.XpsPrinters)
                        {
                            XpsPrinter XpsTicketPrinter = new XpsPrinter();
                            XpsTicketPrinter.PrinterName = printerAddress.PrinterName;
                            XpsTicketPrinter.Settings = xpsSettings1;
                            printers.Add(XpsTicketPrinter);
                        }
                    }
                    break;
            }
            return printers;
        }
    }
}
