/*
 * Turns a printer setting, a print template and a data reader into print tasks paired with the
 * adapters that will run them. GetTasks asks GetPrintAdapters for adapters chosen by ticket type
 * and connection type. For each adapter it builds tasks through CreateTask, and each task's
 * document is rendered by the processor GetTemplateProcessor picks for the same ticket type. The
 * number of tasks per adapter comes from the count given at construction, and an empty adapter
 * list yields no tasks.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.POSExternalDeviceService.Printer
{
    /// <summary>
    /// 系统打印任务创建器
    /// </summary>
    public class PrintModelTaskCreator : PrintTaskCreator
    {
        /// <summary>
        /// 打印机配置
        /// </summary>
        private WebPrinterSetting setting;

        /// <summary>
        /// 打印模版
        /// </summary>
        private PrintModel model;

        /// <summary>
        /// 数据读取器
        /// </summary>
        private PrintModelTemplateDataReader dataReader;
        
        /// <summary>
        /// 打印份数
        /// </summary>
        private int printCounter = 0;
        
        /// <summary>
        /// 是否打开钱箱
        /// </summary>
        private bool openCashBox = false;

        /// <summary>
        /// 是否只打开钱箱，不打印
        /// </summary>
        private bool onlyOpenCashBox = false;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="printAction">打印操作</param>
        /// <param name="printCounter">打印份数</param>
        /// <param name="setting">打印机配置</param>
        /// <param name="printModel">打印模版</param>
        /// <param name="dataReader">数据读取器</param>
        public PrintModelTaskCreator(PrintAction printAction, int printCounter, WebPrinterSetting setting, PrintModel printModel, PrintModelTemplateDataReader dataReader,
            bool openCashBox = false, bool onlyOpenCashBox = false)
            : base(printAction, printModel, dataReader)
        {
            // A count below 1 is raised to 1, so every adapter gets at least one task.
            if (printCounter < 1)
                printCounter = 1;
            this.printCounter = printCounter;
            this.setting = setting;
            this.dataReader = dataReader;
            this.model = printModel;
            this.openCashBox = openCashBox;
            this.onlyOpenCashBox = onlyOpenCashBox;
        }

        /// <summary>
        /// 创建对应的打印接口
        /// </summary>
        /// <returns>对应的打印接口适配器</returns>
        public override IEnumerable<IPrintAdapter> GetPrintAdapters()
        {
            // The list can come back empty: a USB printer whose device is not found, or an
            // unlisted printer type, adds nothing.
            List<IPrintAdapter> adapters = new List<IPrintAdapter>();

            // Ticket printing covers every listed connection type except cloud; each branch reads
            // its own settings content type and tags the adapter with the matching printer kind.
            if (setting.ticketType == WebTicketType.Ticket)
            {
                switch (setting.printerType)
                {
                    case WebPrinterType.Serial:
                        var serialSetting = setting.GetContent<SerialSettingContent>();
                        adapters.Add(new SerialTicketPrinter()
                        {
                            DeviceId = serialSetting.portName,
                            BaudRate = serialSetting.baudRate,
                            Settings = new PrintAdapterSettings()
                            {
                                PrinterType = PrinterType.RawPrinter,
                            },
                        });
                        break;

                    case WebPrinterType.Parallel:
                        var paralSetting = setting.GetContent<ParallelSettingContent>();
                        adapters.Add(new ParallelTicketPrinter()
                        {
                            DeviceId = paralSetting.portName,
                            Settings = new PrintAdapterSettings()
                            {
                                PrinterType = PrinterType.TPLPrinter,
                            },
                        });
                        break;
                    case WebPrinterType.Usb:
                        var usbSetting = setting.GetContent<UsbSettingContent>();
                        //获取真正对应的USB设备地址
                        string devicePath = this.GetRealUsbDevicePath(usbSetting.key);
                        // No connected device matched the configured key, so no adapter is added
                        // rather than one with an empty path.
                        if (String.IsNullOrEmpty(devicePath)) break;
                        adapters.Add(new UsbTicketPrinter()
                        {
                            DevicePath = devicePath,
                            Settings = new PrintAdapterSettings()
                            {
                                PrinterType = PrinterType.UsbPrinter,
                            },
                        });
                        break;
                    case WebPrinterType.Net:
                        var netSetting = setting.GetContent<NetSettingContent>();
                        // A non-positive port falls back to 9100, which is written into the
                        // content object read just above.
                        if (netSetting.port <= 0) netSetting.port = 9100;
                        adapters.Add(new NetTicketPrinter()
                        {
                            Address = netSetting.address,
                            Port = netSetting.port,
                            Settings = new PrintAdapterSettings()
                            {
                                PrinterType = PrinterType.NetPrinter,
                            },
                        });
                        break;
                    case WebPrinterType.Drive:
                        var driveSetting = setting.GetContent<DriveSettingContent>();
                        adapters.Add(new XpsTicketPrinter()
                        {
                            PrinterName = driveSetting.printerName,
                            Settings = new PrintAdapterSettings()
                            {
                                PrinterType = PrinterType.XpsPrinter,
                            },
                        });
                        break;
                    case WebPrinterType.Cloud:
                        // Cloud printers are reported as unsupported through
                        // DataErrorException.Throw.
                        DataErrorException.Throw("云打印机暂不支持");
                        break;
                    default:
                        break;
                }
            }
            else if (setting.printerType == WebPrinterType.Drive)
            {
                // Other ticket types print only through a driver printer using the GDI barcode
                // adapter; any other connection type is rejected with a message naming free
                // tickets or labels.
                var driveSetting = setting.GetContent<DriveSettingContent>();
                adapters.Add(new GDIBarcodePrinter()
                {
                    PrinterName = driveSetting.printerName,
                    Settings = new PrintAdapterSettings()
                    {
                        PrinterType = PrinterType.GDIPrinter,
                    },
                });
            }
            else
                DataErrorException.Throw(String.Format("{0}只支持驱动打印机。", (setting.ticketType == WebTicketType.FreeTicket ? "门票打印" : "标签打印")));

            return adapters;
        }

        /// <summary>
        /// 获取真正的Usb接口地址
        /// </summary>
        /// <param name="key">唯一标识符</param>
        /// <returns>Usb接口地址</returns>
        private string GetRealUsbDevicePath(string key)
        {
            // Lists device paths for the USB print interface class. The key may hold several
            // identifiers separated by "%||%"; empties and duplicates are dropped, and the rest
            // are tried in stored order. The first device path that contains one, ignoring case,
            // is returned, so "A%||%B%||%A" looks for A and then B. It returns null when the key
            // is empty, no device exists or nothing matches.
            string[] devicePaths = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid, null);
            var keys = key;
            if (!String.IsNullOrEmpty(keys))
            {
                var vidpids = keys.Split(new string[] { "%||%" }, StringSplitOptions.RemoveEmptyEntries).Distinct();
                if (vidpids != null && vidpids.Count() > 0 && devicePaths != null && devicePaths.Count() > 0)
                {
                    foreach (var vidpid in vidpids)
                    {
                        string devicePath = devicePaths.FirstOrDefault(c => c != null && c.IndexOf(vidpid, StringComparison.CurrentCultureIgnoreCase) >= 0);
                        if (!String.IsNullOrEmpty(devicePath)) return devicePath;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 创建任务
        /// </summary>
        /// <returns></returns>
        protected override PrintTask CreateTask()
        {
            // The adapter id joins the printer type's enum name with the setting name, so a Net
            // printer named Front gets "Net_Front"; the cash box flags come straight from the
            // constructor.
            var task = base.CreateTask();
            task.PrintAdapterId = String.Format("{0}_{1}", Enum.GetName(typeof(WebPrinterType), setting.printerType), setting.name);
            task.AutoOpenCashBox = this.openCashBox;
            task.OnlyOpenCashBox = this.onlyOpenCashBox;
            return task;
        }

        /// <summary>
        /// 获取指定份数的打印任务
        /// </summary>
        /// <param name="copies">指定份数</param>
        /// <returns>打印任务</returns>
        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            // Each adapter receives printCounter separate tasks, each with its own processor and
            // freshly rendered document; one adapter with a count of 2 yields two pairs.
            List<KeyValuePair<IPrintAdapter, PrintTask>> tasks = new List<KeyValuePair<IPrintAdapter, PrintTask>>();

            var adapters = this.GetPrintAdapters();
            foreach (var adapter in adapters)
            {
                for (int i = 0; i < printCounter; i++)
                {
                    var task = this.CreateTask();
                    // The processor depends only on the setting's ticket type and printer type,
                    // not on the adapter passed in.
                    var template = this.GetTemplateProcessor(new IPrintAdapter[] { adapter });
                    task.PrintDocument = template.GetPeltalinPrintDocument(adapter, model, this.dataReader);
                    tasks.Add(new KeyValuePair<IPrintAdapter, PrintTask>(adapter, task));
                }
            }
            return tasks;
        }

        /// <summary>
        /// Tickets render through the driver processor for driver printers and through the tag
        /// processor for every other connection. Free tickets and labels use the JSON processor,
        /// and any other ticket type throws NotSupportedException.
        /// </summary>
        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            if (setting.ticketType == WebTicketType.Ticket )
            {
                if (setting.printerType == WebPrinterType.Drive)
                {
                    return new TemplateDriveProcessor();
                }
                return new TemplateTagProcessor();
            }
            else if (setting.ticketType == WebTicketType.FreeTicket || setting.ticketType == WebTicketType.Label)
            {
                return new TemplateJsonProcessor();
            }
            throw new NotSupportedException();
        }
    }

}
