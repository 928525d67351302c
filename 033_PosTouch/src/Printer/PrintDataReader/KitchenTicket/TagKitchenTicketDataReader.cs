/*
 * Prepares kitchen tickets in three steps: it picks a template from a paper-size index and the
 * item and category flags, fills device, order and table fields from a KictchenTicketPrintModel,
 * and narrows the available print adapters to the ones this ticket goes to. The constructor or
 * SetPrintSize sets the paper index, and GetTemplateSize maps it for both the printer size and the
 * template lookup. UseDrivePrint controls both IsDrivePrint and the printer type used to fetch the
 * template. Adapter filtering either routes the ticket to receipt-printer types with the cash
 * drawer turned off, or matches configured network and cloud printers by address, serial or driver
 * name.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.Printer.PrintDataReader.KitchenTicket
{
    /// <summary>
    /// 厨打打印数据读取器
    /// </summary>
    public class TagKitchenTicketDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// 是否不打印菜品
        /// </summary>
        public bool IsNotPrintItems { get; set; }

        /// <summary>
        /// 是否只打印菜品分类(厨打不打菜品, 只打整单菜品分类)
        /// </summary>
        public bool IsPrintOnlyCategory { get; set; }

        /// <summary>
        /// 小票大小
        /// </summary>
        private int printerSize = 0;
        
        /// <summary>
        /// 是否驱动打印
        /// </summary>
        private bool isDrivePrint;

        /// <summary>
        /// The parameterless form leaves the paper index at 0, which GetTemplateSize maps to
        /// Ticket58, until SetPrintSize is called.
        /// </summary>
        public TagKitchenTicketDataReader() : base() { }

        /// <summary>
        /// 构造函数, 传入打印机纸张大小
        /// </summary>
        /// <param name="printerSize"></param>
        /// <param name="isNotPrintItems"></param>
        public TagKitchenTicketDataReader(int printerSize, bool isNotPrintItems)
        {
            // printerSize is an index (0, 1, 2) rather than a width; see GetTemplateSize.
            this.printerSize = printerSize;

            this.IsNotPrintItems = isNotPrintItems;
        }

        /// <summary>
        /// 构造函数, 传入打印机纸张大小, 是否打印菜品分类
        /// </summary>
        /// <param name="printerSize"></param>
        /// <param name="isNotPrintItems"></param>
        public TagKitchenTicketDataReader(int printerSize, bool isNotPrintItems, bool IsPrintOnlyCategory)
            : this(printerSize, isNotPrintItems)
        {
            // Category-only mode takes precedence over IsNotPrintItems in OnGetTemplate.
            this.IsPrintOnlyCategory = IsPrintOnlyCategory;
        }

        /// <summary>
        /// 根据小票打印机大小配置, 取得对应的模板size
        /// </summary>
        /// <param name="printerSize"></param>
        /// <returns></returns>
        private static PrintTemplateSize GetTemplateSize(int printerSize)
        {
            // Maps index 0, 1 and 2 to Ticket58, Ticket80 and Ticket110, and anything else to
            // Ticket80. Unlike the enterprise reader's switch, a value of 58 here selects
            // Ticket80, not Ticket58.
            switch (printerSize)
            {
                case 0:
                    return PeltaLin.Domain.Objects.PrintTemplateSize.Ticket58;
                case 1:
                    return PeltaLin.Domain.Objects.PrintTemplateSize.Ticket80;
                case 2:
                    return PeltaLin.Domain.Objects.PrintTemplateSize.Ticket110;
                default:
                    return PeltaLin.Domain.Objects.PrintTemplateSize.Ticket80;
                
            }
         }
        /// <summary>
        /// 检测指定打印机模板大小是否存在
        /// </summary>
        /// <param name="printPrinterType"></param>
        /// <param name="printerSize"></param>
        /// <returns></returns>
        public static bool HasNewTemplate(PrintPrinterType printPrinterType, int printerSize)
        {
            // True only when the repository returns a kitchen template for the mapped size; for
            // example, index 2 checks for a Ticket110 kitchen template.
            PrintTemplateSize templatesize = GetTemplateSize(printerSize);

            return GetNewTemplate(printPrinterType, templatesize) != null;
        }

        /// <summary>
        /// 指定打印类型和大小取模板
        /// </summary>
        /// <param name="printPrinterType">打印机类型</param>
        /// <param name="size">模板大小</param>
        /// <returns></returns>
        private static PrintTemplate GetNewTemplate(PrintPrinterType printPrinterType, PrintTemplateSize size)
        {
            IUserOptionRepository repository = ObjectsContainer.GetObject<IUserOptionRepository>();
            // Always requests the KitchenTicket template type at the given size.
            return repository.GetNewTemplate(null, PrintTemplateType.KitchenTicket, size);
        }

        ///<summary>
        ///驱动打印
        /// </summary>
        protected override bool IsDrivePrint
        {
            get
            {
                // Shares its backing field with UseDrivePrint, so setting UseDrivePrint changes
                // what the base class reads here.
                return this.isDrivePrint;
            }
        }

        /// <summary>
        /// 驱动打印属性
        /// </summary>
        public bool UseDrivePrint
        {
            get
            {
                return this.isDrivePrint;
            }
            set
            {
                this.isDrivePrint = value;
            }
        }

        /// <summary>
        /// 获取打印驱动纸张大小
        /// </summary>
        /// <returns></returns>
        protected override PeltaLin.Domain.Objects.PrintTemplateSize? OnGetPrinterSize()
        {
            // Follows the current index, so a SetPrintSize call after construction changes the
            // reported size.
            return GetTemplateSize(this.printerSize);
        }

        /// <summary>
        /// 获取小票的类型
        /// </summary>
        /// <returns></returns>
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.KitchenTicket;
        }

        /// <summary>
        /// 获取打印模板的模版处理器
        /// </summary>
        /// <param name="isDriveAdapter"></param>
        /// <returns></returns>
        protected override TemplateProcessorType OnGetTemplateProcessorType(bool isDriveAdapter)
        {
            // The bitmap-font processor is used only for driver adapters when the ForReceiptVnew
            // user config equals "1". Non-driver adapters always get string replacement, whatever
            // the config says.
            if (isDriveAdapter)
            {
                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValueFromDb(UserConfigKeys.ForReceiptVnew, "1", "0"))
                {
                    return TemplateProcessorType.FontBitmap;
                }
            }

            return TemplateProcessorType.StringReplace;
        }

        /// <summary>
        /// 设置小票打印机纸张宽度
        /// </summary>
        /// <param name="printerSize"></param>
        public void SetPrintSize(int printerSize)
        {
            this.printerSize = printerSize;
        }

        /// <summary>
        /// 获取小票的模板
        /// </summary>
        /// <returns></returns>
        protected override string OnGetTemplate()
        {
            // Computed for every call, but only the item-printing branch uses it.
            PeltaLin.Domain.Objects.PrintTemplateSize templateSize = GetTemplateSize(this.printerSize);

            // Checked first: when category-only is set, the fixed inline template is returned even
            // if IsNotPrintItems is also true, and the repository is not queried.
            if (IsPrintOnlyCategory)
            {
                //返回只有分类的模板
                return "\n桌号：#{桌号}-font<middle>\n打印时间：#{打印时间}-font<middle>  \n-------------------------------\n#{厨打分类状态}-font<middle>";
            }
            else if (!IsNotPrintItems)
            {
                // Driver printing selects PrintPrinterType.Drive; otherwise Pos is used.
                PrintTemplate template = GetNewTemplate(UseDrivePrint ? PrintPrinterType.Drive : PrintPrinterType.Pos, templateSize);
                if (template != null)
                {
                    // A template that already contains the status placeholder gets only the
                    // system-message footer. Other templates also get a notice-type header line in
                    // front.
                    if (!string.IsNullOrEmpty(template.JsonData) && template.JsonData.Contains("#{票据状态}"))
                    {
                        return string.Concat(template.JsonData, "\r\n[?注：#{系统消息}?]-lineHeight<60>-fontSize<28>-padding<30 30 30 30>");
                    }

                    // If JsonData is null or empty, string.Concat treats it as empty, so the
                    // result is only the header and the footer.
                    return string.Concat("[?#{通知类型}?]-font<large>-fontSize<22>\r\n",
                        template.JsonData,
                        "\r\n[?注：#{系统消息}?]-lineHeight<60>-fontSize<28>-padding<30 30 30 30>");
                }
                else
                {
                    // This message is returned as the template text itself, so it is the content
                    // that gets laid out when no template exists.
                    return "找不到对应打印模板";
                }
            }
            else
            {
                // With items suppressed, only the system-message line remains; Chinese-food mode
                // adds four line breaks after it.
                if(PeltaLin.Domain.Objects.PosClientContext.IsChineseFood)
                {
                    return "[?注：#{系统消息}?]-lineHeight<60>-fontSize<28>-padding<30 30 30 30>\r\n\r\n\r\n\r\n";
                }
                else
                {
                    return "[?注：#{系统消息}?]-lineHeight<60>-fontSize<28>-padding<30 30 30 30>";
                }
            }
        }

        /// <summary>
        /// 初始化公共属性
        /// </summary>
        /// <param name="commonProperty"></param>
        /// <param name="model"></param>
        protected override void OnInitCommonProperty(PeltaLin.POSExternalDeviceServiceFramework.Printer.CommonProperty commonProperty, object model)
        {
            // Any other model type leaves commonProperty untouched.
            if (model is PosTouch._Common.Printer.PrintDataReader.KitchenTicket.KictchenTicketPrintModel)
            {
                string strItems = string.Empty;
                KictchenTicketPrintModel printModel = model as KictchenTicketPrintModel;
                // The ?. makes a null Items list compare as false, so both the count text and
                // ProductInfo stay unset.
                if (printModel.Items?.Count > 0)
                {
                    // The count includes items that the loop below skips for having no product or
                    // no name.
                    strItems = " 共" + printModel.Items.Count + "个商品";
                    string newProductInfo = "";
                    foreach (KictchenTicketPrintItemModel tmp in printModel.Items)
                    {
                        if (tmp.Product != null && (!string.IsNullOrEmpty(tmp.Product.name)))
                        {
                            // Worked example: items A with quantity 2 and B with quantity 1 build
                            // "A x 2，B x 1，", and the trim below yields "A x 2，B x 1".
                            newProductInfo += string.Format("{0} x {1}，", tmp.Product.name, tmp.Quantity);
                        }
                    }
                    // The separator is a full-width comma, so that is the character trimmed here,
                    // not an ASCII comma.
                    newProductInfo = newProductInfo.TrimEnd('，');
                    commonProperty.ProductInfo = newProductInfo;

                }
                commonProperty.PrintContext = printModel.PrintContext;
                commonProperty.OrderSN = printModel.SN;
                // strItems starts with a space and is empty when there are no items, which leaves
                // the table number followed by a bare line break.
                commonProperty.Description = printModel.TabletNumber + Environment.NewLine + strItems;
                if (!string.IsNullOrEmpty(printModel.CloudPrinterSn))
                {
                    // A cloud printer's serial is shown in parentheses after its name.
                    commonProperty.DeviceName = printModel.Name + "(" + printModel.CloudPrinterSn + ")";
                }
                else
                {
                    commonProperty.DeviceName = printModel.Name;
                }
                commonProperty.DeviceId = printModel.DeviceId;
                // Only the field that matches the print mode is set; cloud mode sets neither the
                // address nor the driver name.
                if (printModel.PrintMode == PrintModeEnum.NetworkPrint)
                {
                    commonProperty.Address = printModel.PrintAddress;
                }
                else if (printModel.PrintMode == PrintModeEnum.DrivePrint)
                {
                    commonProperty.DriverName = printModel.DrivePrintName;
                }
                // In Chinese-food mode a non-empty NewTabletNumber takes precedence over
                // TabletNumber; in every other mode TabletNumber is used.
                if (PeltaLin.Domain.Objects.PosClientContext.IsChineseFood)
                {
                    if (!string.IsNullOrEmpty(printModel.NewTabletNumber))
                    {
                        commonProperty.TableInfo = printModel.NewTabletNumber;
                    }
                    else
                    {
                        commonProperty.TableInfo = printModel.TabletNumber;
                    }
                }
                else
                {
                    commonProperty.TableInfo = printModel.TabletNumber;
                }
                commonProperty.CashierInfo = printModel.CashierName;
                // Any value other than the string "0", including null, turns the printer state
                // check on.
                commonProperty.IsCheckPrinterState = printModel.IsCheckPrinterState != "0";
            }
        }

        /// <summary>
        /// 筛选厨打使用的打印机
        /// </summary>
        /// <param name="printers"></param>
        /// <returns></returns>
        protected override IEnumerable<IPrintAdapter> OnFilterAdapters(IEnumerable<IPrintAdapter> printers, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction action, object model)
        {
            // Models of any other type pass through with the adapter list unchanged.
            if (model is PosTouch._Common.Printer.PrintDataReader.KitchenTicket.KictchenTicketPrintModel)
            {
                KictchenTicketPrintModel pmodel = model as KictchenTicketPrintModel;
                ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // Either the store-wide setting equal to "1" or the per-model flag sends the
                // ticket to receipt-printer adapters.
                if (settingRepository.GetValue(SystemSettingKey.KitchenPrintToTicketPrintDev, "0") == "1" || pmodel.IsKitchenPrintUseTicketPrintDevice)
                {
                    // printers?. lets a null list pass through as null, and the null checks below
                    // keep that case from throwing.
                    IEnumerable<IPrintAdapter> allPrinters = printers?.Where(T => T.PrintAdapterType == PrintAdapterType.FeieCloudPrinter
                    || T.PrintAdapterType == PrintAdapterType.XprinterCloudPrinter
                    || T.PrintAdapterType == PrintAdapterType.NetPrinter
                    || T.PrintAdapterType == PrintAdapterType.XpsPrinter
                    || T.PrintAdapterType == PrintAdapterType.RawPrinter
                    || T.PrintAdapterType == PrintAdapterType.UsbPrinter
                    || T.PrintAdapterType == PrintAdapterType.StarCloudPrinter);

                    // Network printers are removed unless DisableUsbPrintUseTicketPrintDev is
                    // exactly "1". A missing setting reads as "", so it also removes them.
                    if (settingRepository.GetValue(SystemSettingKey.DisableUsbPrintUseTicketPrintDev, "") != "1")
                    {
                        allPrinters = allPrinters?.Where(T => T.PrintAdapterType != PrintAdapterType.NetPrinter);
                    }



                    // 需求: 厨打小票如果配置了到小票打印机, 则需要关闭钱箱打开功能:
                    if (allPrinters != null && allPrinters.Any())
                    {
                        // allPrinters is a deferred query, so this loop and the caller each rerun
                        // the filters. Both runs yield the same adapter objects, so the caller
                        // sees the setting changed here.
                        foreach (IPrintAdapter tempItem in allPrinters)
                        {
                            if (tempItem == null || tempItem.Settings == null)
                            {
                                continue;
                            }

                            // This changes the adapter's own settings object, so the cash drawer
                            // stays off for that adapter after this call returns.
                            tempItem.Settings.AutoOpenCashBox = false;
                        }
                    }

                    return allPrinters;
                }
                else
                {
                    List<IPrintAdapter> allPrinters = new List<IPrintAdapter>();
                    // Without receipt-printer routing, only cloud and network adapters are
                    // candidates, and each one must then match the model's configured target.
                    printers = printers.Where(t => t.PrintAdapterType == PrintAdapterType.FeieCloudPrinter
                    || t.PrintAdapterType == PrintAdapterType.XprinterCloudPrinter
                    || t.PrintAdapterType == PrintAdapterType.StarCloudPrinter
                    || t.PrintAdapterType == PrintAdapterType.NetPrinter);//厨打默认使用已配置的打印机
                    if (printers.Count() > 0)
                    {
                        foreach (IPrintAdapter tempPrint in printers)
                        {
                            // An adapter is considered only when its class agrees with the model's
                            // print mode; for example, a NetPrinter is ignored for a cloud-print
                            // model.
                            if (tempPrint is NetPrinter && pmodel.PrintMode == PrintModeEnum.NetworkPrint)
                            {
                                NetPrinter ss = tempPrint as NetPrinter;
                                // A network printer matches on the primary or the reserve address.
                                // The Any check keeps at most one adapter per address, so if two
                                // adapters share the primary address, only the first is added.
                                if ((ss.Address == pmodel.PrintAddress || ss.Address == pmodel.ReserveAddress) && !allPrinters.Any(t => t is NetPrinter && (t as NetPrinter).Address == ss.Address))
                                {
                                    allPrinters.Add(tempPrint);
                                }

                            }
                            else if (tempPrint is FeieCloudPrinter && pmodel.PrintMode == PrintModeEnum.CloudPrint)
                            {
                                FeieCloudPrinter feie = tempPrint as FeieCloudPrinter;
                                // A cloud printer matches only when the model's printer name
                                // equals this vendor's literal and the serial agrees; duplicates
                                // are removed by serial.
                                if ((pmodel.CloudPrinterName == "飞鹅打印机" && feie.SN == pmodel.CloudPrinterSn) && !allPrinters.Any(t => t is FeieCloudPrinter && (t as FeieCloudPrinter).SN == feie.SN))
                                {
                                    allPrinters.Add(tempPrint);
                                }
                            }
                            else if (tempPrint is XprinterCloudPrinter && pmodel.PrintMode == PrintModeEnum.CloudPrint)
                            {
                                XprinterCloudPrinter xpcp = tempPrint as XprinterCloudPrinter;
                                if ((pmodel.CloudPrinterName == "芯烨打印机" && xpcp.Sn == pmodel.CloudPrinterSn) && !allPrinters.Any(t => t is XprinterCloudPrinter && (t as XprinterCloudPrinter).Sn == xpcp.Sn))
                                {
                                    allPrinters.Add(tempPrint);
                                }
                            }
                            else if (tempPrint is XpsPrinter && pmodel.PrintMode == PrintModeEnum.DrivePrint)
                            {
                                XpsPrinter xpsT = tempPrint as XpsPrinter;
                                // Driver printers match on the driver printer name, with one
                                // adapter kept per name.
                                if (xpsT.PrinterName == pmodel.DrivePrintName && !allPrinters.Any(t => (t as XpsPrinter).PrinterName == xpsT.PrinterName))
                                {
                                    allPrinters.Add(tempPrint);
                                }
                            }
                            else if (tempPrint is RawPrinter && pmodel.PrintMode == PrintModeEnum.DrivePrint)
                            {
                                RawPrinter xpsT = tempPrint as RawPrinter;
                                if (xpsT.PrinterName == pmodel.DrivePrintName && !allPrinters.Any(t => (t as RawPrinter).PrinterName == xpsT.PrinterName))
                                {
                                    allPrinters.Add(tempPrint);
                                }
                            }
                        }
                    }
                    // When nothing matches, an empty list is returned, not null.
                    return allPrinters;
                }
            }
            return printers;
        }
        
        /// <summary>
        /// 取得小票的长度大小
        /// </summary>
        /// <returns></returns>
        public static int GetSummaryPrinterSize()
        {
            IUserConfigRepository configRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            string sizeValue = configRepository.GetValue(UserConfigKeys.VKPrintPaper_new, "1");
            // int.Parse throws FormatException for a non-numeric stored value. The default "1" is
            // the index that GetTemplateSize maps to Ticket80.
            return int.Parse(sizeValue);
        }
    }
}
