/*
 * Prepares kitchen tickets for a template-driven print framework. It picks the printers that
 * receive a ticket, chooses the template text, rewrites that template before rendering, and
 * resolves each template field and item collection from the order model. Filter either keeps the
 * local ticket-printer adapters or matches at most one adapter per address, serial or driver name
 * to the model. GetTemplate reads IsUseShipTemp, Flag, IsNotPrintItems and IsPrintOnlyCategory, so
 * the caller must set these before asking for the template. Pretreatment, Read and ReadCollection
 * then handle either the whole ticket model or a single item model; any other model yields the
 * template unchanged, empty strings or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    public class KitchenTicketDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// Padding takes left, top, right, bottom, so the default margin is 10 on the left and top
        /// and 0 elsewhere; nothing in this class reassigns it.
        /// </summary>
        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        public KitchenTicketDataReader()
        {
            // The user option SelectedKitchenPrinterTemplate is used directly as the page width,
            // and the height of int.MaxValue leaves the ticket length effectively unbounded.
            int width = ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB().SelectedKitchenPrinterTemplate;
            this.PageSize = new Size(width, int.MaxValue);
        }

        public bool IsNotPrintItems { get; set; }

        public bool IsPrintOnlyCategory { get; set; }

        public Size PageSize { get; private set; }

        /// <summary>
        /// 厨打出单
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            // Models that are not kitchen tickets skip all filtering, and the printer list is
            // returned as given.
            if (model is KictchenTicketPrintModel)
            {
                KictchenTicketPrintModel printModel = model as KictchenTicketPrintModel;
                // A setting value of "1" or the model's IsKitchenPrintUseTicketPrintDevice routes
                // the ticket to local ticket printers. When the setting is missing, it defaults to
                // "0", which selects split-kitchen printing below.
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                //指定出单到厨打票机设备  || 点菜宝下单指定票机打印
                if (systemSettingRepository.GetValue(SystemSettingKey.BackHomeCloudPrintTickPrintDevice, "0") == "1" || printModel.IsKitchenPrintUseTicketPrintDevice)
                {
                    //打票机设备  打印机use小票控制
                    printers = printers?.Where(T => T.PrintAdapterType == PrintAdapterType.WinPrinter || T.PrintAdapterType == PrintAdapterType.XpsPrinter || T.PrintAdapterType == PrintAdapterType.NetPrinter);

                    //是否开启收银设置里面打印小票开关控制
                    if (systemSettingRepository.GetValue(SystemSettingKey.IsCloudPrintTicketSwitch, "") != "1")
                    {
                        // An empty or missing switch counts as off, so XPS adapters are dropped
                        // and only Win and Net printer adapters remain.
                        printers = printers?.Where(T => T.PrintAdapterType != PrintAdapterType.XpsPrinter);
                    }
                    //如果 本地打印  设置为 不弹钱箱
                    if (printers != null && printers.Any())
                    {
                        // Because Settings is assigned through a member, the change stays on these
                        // adapter instances after the call, so they will not open the cash box for
                        // this or later jobs.
                        foreach (var item in printers)
                        {
                            if (item != null && item.Settings != null)
                            {
                                item.Settings.AutoOpenCashBox = false;
                            }
                        }
                    }
                    // The null-conditional operators let a null input come back as null here, and
                    // the returned sequence is still a lazy query over the caller's list.
                    return printers;
                }
                else                //分厨打印
                {
                    List<IPrintAdapter> IPrinter = new List<IPrintAdapter>();
                    // This branch has no null check, so printers must not be null when the
                    // split-kitchen path is taken.
                    printers = printers.Where(t => t.PrintAdapterType == PrintAdapterType.NetTicketPrinter || t.PrintAdapterType == PrintAdapterType.CloudPrinter || t.PrintAdapterType == PrintAdapterType.XpsPrinter);
                    // Count() runs the query once and the foreach below runs it again. Each
                    // adapter is kept only when its concrete type matches the model's PrintMode.
                    if (printers.Count() > 0)
                    {
                        foreach (IPrintAdapter print in printers)
                        {
                            if(print is NetPrinter && (printModel.PrintMode == PrintModeEnum.NetworkPrint))
                            {
                                NetPrinter tempPrint = print as NetPrinter;
                                // The adapter is accepted if it matches either the primary or the
                                // reserve address, and the Any check keeps one adapter per
                                // address. For example, two adapters at PrintAddress give one
                                // entry. In NetworkPrint mode only NetPrinter entries are ever
                                // added, so the cast in that check sees NetPrinter items.
                                if((tempPrint.Address == (printModel.PrintAddress) || tempPrint.Address == (printModel.ReserveAddress))&& 
                                    !IPrinter.Any(t=>(t as NetPrinter).Address==tempPrint.Address)
                                    )
                                {
                                     IPrinter.Add(print);
                                }
                            }else if (print is FeieCloudPrinter && (printModel.PrintMode == PrintModeEnum.CloudPrint))
                            {
                                FeieCloudPrinter tempPrint = print as FeieCloudPrinter;
                                // Feie cloud adapters match on their SN against CloudPrinterSn,
                                // with at most one adapter kept per SN.
                                if (tempPrint.SN == printModel.CloudPrinterSn &&
                                    !IPrinter.Any(t => (t as FeieCloudPrinter).SN == tempPrint.SN)
                                    )
                                {
                                    IPrinter.Add(print);
                                }
                            }
                            else if (print is XprinterCloudPrinter && (printModel.PrintMode == PrintModeEnum.CloudPrint))
                            {
                                XprinterCloudPrinter tempPrint = print as XprinterCloudPrinter;
                                if (tempPrint.Sn == printModel.CloudPrinterSn &&
                                    !IPrinter.Any(t => (t as XprinterCloudPrinter).Sn == tempPrint.Sn)
                                    )
                                {
                                    IPrinter.Add(print);
                                }
                            } else if (print is XpsPrinter && (printModel.PrintMode == PrintModeEnum.DrivePrint))
                            {
                                XpsPrinter tempPrint = print as XpsPrinter;
                                // In DrivePrint mode an XPS adapter matches when its PrinterName
                                // equals DrivePrintName, deduplicated by name.
                                if (tempPrint.PrinterName == printModel.DrivePrintName &&
                                   !IPrinter.Any(t => (t as XpsPrinter).PrinterName == tempPrint.PrinterName)
                                   )
                                {
                                    IPrinter.Add(print);
                                }
                            }
                        }
                    }
                    // The list is empty when nothing matched, so no printer receives the ticket.
                    return IPrinter;
                }
            }
            return printers;
        }

        /// <summary>
        /// Builds the task summary for a kitchen ticket; any other model gets a new, empty
        /// CommonProperty.
        /// </summary>
        public CommonProperty GetCommonProperty(object model)
        {
            var infoSummary = new CommonProperty();
            if (model is KictchenTicketPrintModel)
            {
                string decChar = string.Empty;
                KictchenTicketPrintModel printModel = model as KictchenTicketPrintModel;
                if (printModel.Items?.Count > 0)
                {
                    // The count includes every item, even items that are later skipped from
                    // ProductInfo because they have no product or no name.
                    decChar = "共" + printModel.Items.Count + "个商品";

                    string productName = "";
                    foreach (var item in printModel.Items)
                    {
                        if (item.Product != null && !string.IsNullOrEmpty(item.Product.name))
                        {
                            // Each named item adds its name, " x ", its quantity and a full-width
                            // comma, so two items read like "A x 2，B x 1" once the trailing comma
                            // is trimmed.
                            productName += $"{item.Product.name} x {item.Quantity}，";
                        }
                    }
                    productName = productName.TrimEnd('，');
                    infoSummary.ProductInfo = productName;
                }

                infoSummary.PrintContext = printModel.PrintContext;
                infoSummary.OrderSN = printModel.SN;
                // Without items decChar stays empty, so Description is just the table number
                // followed by a newline.
                infoSummary.Description = printModel.TabletNumber + Environment.NewLine + decChar;
                infoSummary.DeviceName = printModel.Name;
                infoSummary.DeviceId = printModel.DeviceId;
                infoSummary.Address = printModel.PrintAddress;
                // A non-empty NewTabletNumber takes precedence over TabletNumber, the same rule
                // the 牌号 field uses in Read.
                infoSummary.TableInfo = string.IsNullOrEmpty(printModel.NewTabletNumber) ? printModel.TabletNumber : printModel.NewTabletNumber;
                infoSummary.CashierInfo = printModel.CashierName;
                // Any value other than "0", including null, turns printer state checking on.
                infoSummary.IsCheckPrinterState = printModel.IsCheckPrinterState != "0";
            }
            return infoSummary;
        }

        //换台模板
        private string changeTableTemplate
        {
            get
            {
                // Template returned by GetTemplate for table-change notices. The #{...}
                // placeholders are resolved through Read, for example #{设备名} by printModel.Name.
                return "                  #{设备名}\n牌号：[%#{牌号} #{点送方式}%]\n时间：#{时间}  单号：#{单号}\n-----------------------------------------------\n\n";
            }
        }

        private string PrintOnlyCategoryTemplate
        {
            get
            {
                // Template used when only the category status is printed. Read has no cases for
                // its #{桌号}, #{下单时间} and #{厨打分类状态} keys, so they fall to its default empty string.
                return "\n桌号：#{桌号}  \n下单时间：#{下单时间}  \n-----------------------------------------------\n#{厨打分类状态}  \n\n";
            }
        }

        /// <summary>
        /// The checks run in priority order, so the first matching flag wins. For example, with
        /// IsUseShipTemp and IsNotPrintItems both true, the ship template is returned.
        /// </summary>
        public string GetTemplate()
        {
            var systemRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (IsUseShipTemp)
            {
                return "#{kitchPrintUserShipTemp}";
            }
            // A table-change flag uses the fixed template only while OpenPrintCustomDataDisplay is
            // not "1". Otherwise the later checks decide, which can end with the stored kitchen
            // template.
            if (Flag == (int)NoticeFlagEnum.换台 && (systemRepository.GetValue(SystemSettingKey.OpenPrintCustomDataDisplay, "0") != "1"))
            {
                return this.changeTableTemplate;
            }
            if (IsNotPrintItems)
            {
                // The template is a single field that Read resolves to an empty string.
                return "#{kitchInfo}";
            }
            if (IsPrintOnlyCategory)
            {
                return this.PrintOnlyCategoryTemplate;
            }
            // The fallback is the kitchen template stored in user options, read from the database
            // on each call.
            return ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB().GetKitchenTemplate();
        }

        /// <summary>
        /// 是否使用备够模板
        /// </summary>
        public bool IsUseShipTemp { get; set; }
        /// <summary>
        /// 模板标志（换台 挂失解挂等特定打印）
        /// </summary>
        public int? Flag { get; set; }

        /// <summary>
        /// For a ticket model, this rewrites the whole template once. For an item model, it adds a
        /// cart or package heading in front of the item template. Empty templates and other models
        /// come back unchanged.
        /// </summary>
        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            if (!string.IsNullOrEmpty(tpl) && model is KictchenTicketPrintModel)
            {
                // Every #{条形码} occurrence is wrapped in a #BARCODE block, and the inner
                // placeholder is kept for field resolution.
                tpl = tpl.Replace("#{条形码}", "#BARCODE{#{条形码}}");

                // Each match runs from an optional preceding newline, through text containing
                // #{设备名}, to the next newline, and the notification-type line is placed in front
                // of it. A 设备名 line with no trailing newline does not match, so it gets no notice
                // line.
                tpl = Regex.Replace(tpl, @"(\n)?((\[\[)|(\[%))?.*?#\{设备名\}.*?\n", m =>
                    {
                        return "\n[%#{通知类型}%]\r\n\r\n" + m.Value;
                    }, RegexOptions.Multiline);

                // The system-message line is appended to every kitchen ticket template. Read fills
                // it from SystemNotice, or from FlagContent when that is empty.
                tpl = tpl + "\n[%[?注：#{系统消息}?]%]";
            }
            else
                if (!string.IsNullOrEmpty(tpl) && model is KictchenTicketPrintItemModel)
                {
                    var itemModel = model as KictchenTicketPrintItemModel;
                    // A cart name takes precedence and returns at once, so such an item never gets
                    // the package handling below.
                    if (!string.IsNullOrEmpty(itemModel.CartName))
                    {
                        return "\n[[ * " + itemModel.CartName + "]]" + tpl;
                    }
                    // Package handling applies only to items with a real PackageUid (not empty and
                    // not "0") that have not already been marked PackagePrintEnd.
                    if (!string.IsNullOrEmpty(itemModel.PackageUid) && itemModel.PackageUid != "0" && !itemModel.PackagePrintEnd)
                    {
                        //套餐主商品
                        if (itemModel.PackageProducts != null)
                        {
                            // This wraps the item template, trimmed of trailing dashes, line
                            // breaks, dots and middle dots, in a nested loop over the 套餐商品
                            // collection that ReadCollection supplies from PackageProducts.
                            string temp = "\n#item-套餐商品\n  " + tpl.TrimEnd('-', '\n', '\r', '.', '·') + "\n#item\n\n\n";
                            TemplateProcessor preocessor = new TemplateProcessor();
                            // The flag is set before ReplaceItems runs. Nested calls whose source
                            // is this item then take the unchanged-template path below, and a
                            // later call for the same item skips the package branch.
                            itemModel.PackagePrintEnd = true;
                            // The 套餐名称 heading is added only when Package has text; the nested
                            // items rendered by the processor follow it.
                            return (string.IsNullOrEmpty(itemModel.Package) ? "" : "\n[[ * #{套餐名称}]]") + preocessor.ReplaceItems(temp, itemModel, this);
                        }
                        else
                        {
                            // This handles a package item without its own PackageProducts. If its
                            // source package is already marked as printed, the template is used as
                            // is, without another heading.
                            var tempSouce = source as KictchenTicketPrintItemModel;
                            if (tempSouce != null && tempSouce.PackagePrintEnd)
                            {
                                return tpl;
                            }
                            else
                            {
                                return tpl = (string.IsNullOrEmpty(itemModel.Package) ? "" : "\n[[ * #{套餐名称}]]") + tpl;
                            }
                        }
                    }
                }
            return tpl;
        }

        /// <summary>
        /// Maps a template field name to text for either model type. Unknown fields and other model
        /// types give an empty string.
        /// </summary>
        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            string resultValue = "";
            if (model is KictchenTicketPrintModel)
            {
                var printModel = model as KictchenTicketPrintModel;
                switch (field)
                {
                    case "设备名":
                        resultValue = printModel.Name;
                        break;
                    case "通知类型":
                        resultValue = printModel.FlagTitle;
                        break;
                    case "时间":
                        resultValue = printModel.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                        break;
                    case "单号":
                    case "单据号":
                        // 单号 and 单据号 share one value, and a null SN prints as "无".
                        resultValue = printModel.SN ?? "无";
                        break;
                    case "网单流水号":
                        resultValue = printModel.WebOrderNo ?? "无";
                        break;
                    case "外卖平台名称":
                        // Without a socket order the platform name prints as "无".
                        resultValue = (printModel.SocketOrder != null) ? TemplateFieldDataManager.GetOrderPlatform(printModel.SocketOrder) : "无";
                        break;
                    case "牌号":
                        resultValue = string.IsNullOrEmpty(printModel.NewTabletNumber) ? printModel.TabletNumber : printModel.NewTabletNumber;
                        break;
                    case "派单序号":
                        resultValue = printModel.daySeq ?? "";
                        break;
                    case "预约送达时间":
                        // When the reservation end time is valid, a formatted time range is
                        // printed. Otherwise deliveryTime is formatted to the minute, or an empty
                        // string when it is null. 预约时间 below uses the same logic.
                        resultValue = SocketOrder.IsReservationOrDeliveryTimeEndValid(printModel.deliveryTime, printModel.ReservationOrDeliveryTimeEnd) ?
                            SocketOrder.FormatReservationOrDeliveryTime(printModel.deliveryTime, printModel.ReservationOrDeliveryTimeEnd, "yyyy-MM-dd HH:mm") :
                            (printModel.deliveryTime?.ToString("yyyy-MM-dd HH:mm")) ?? "";
                        break;
                    case "预约时间":
                        resultValue = SocketOrder.IsReservationOrDeliveryTimeEndValid(printModel.deliveryTime, printModel.ReservationOrDeliveryTimeEnd) ?
                        SocketOrder.FormatReservationOrDeliveryTime(printModel.deliveryTime, printModel.ReservationOrDeliveryTimeEnd, "yyyy-MM-dd HH:mm") :
                        (printModel.deliveryTime?.ToString("yyyy-MM-dd HH:mm")) ?? "";
                        break;
                    case "人数":
                        // A missing people count prints as "0".
                        resultValue = (printModel.PeopleQuantity ?? 0).ToString();
                        break;
                    case "点送方式":
                        resultValue = printModel.Delivery;
                        break;
                    case "收银员":
                        resultValue = printModel.CashierName;
                        break;
                    case "下单人员姓名":
                        resultValue = printModel.OrderOperationName;
                        break;
                    case "导购员":
                        resultValue = printModel.GuiderName;
                        break;
                    case "会员姓名":
                        resultValue = printModel.CustomerName;
                        break;
                    case "会员电话":
                        resultValue = printModel.CustomerTel;
                        break;
                    case "备注":
                        resultValue = printModel.Remark.FilterPrintContent();
                        break;
                    case "尾注":
                        // The footer text comes from user options, read from the database on each
                        // lookup.
                        resultValue = ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB().GetLabelMessage();
                        break;
                    case "系统消息":
                        // SystemNotice is preferred, and FlagContent fills in when it is null or
                        // empty.
                        if(string.IsNullOrEmpty(printModel.SystemNotice))
                        {
                            resultValue = printModel.FlagContent;
                        }else
                        {
                            resultValue= printModel.SystemNotice ?? string.Empty;
                        }
                        break;
                    case "打印日期":
                        // This uses the current clock, not the order's DateTime.
                        resultValue = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    case "商品总数":
                        // A total of zero or less prints as empty.
                        resultValue = printModel.TotalQuantity > 0 ? printModel.TotalQuantity + "" : "";
                        break;
                    case "商品合计":
                        // Package items contribute the quantities of their member products instead
                        // of their own. For example, item A with quantity 2 plus a package whose
                        // members have quantities 1 and 3 gives 6. Only one level of members is
                        // counted.
                        if (printModel.Items!= null && printModel.Items.Count > 0)
                        {
                            decimal totalNum = 0;
                            foreach (var item in printModel.Items)
                            {
                                if (item.PackageProducts != null && item.PackageProducts.Count() > 0)
                                {
                                    foreach (var itemPro in item.PackageProducts)
                                    {
                                        totalNum += itemPro.Quantity;
                                    }
                                }
                                else
                                {
                                    totalNum += item.Quantity;
                                }
                            }
                            resultValue = totalNum + "";
                        }
                        else
                        {
                            resultValue = "";
                        }
                        break;
                    case "kitchPrintUserShipTemp":
                        // Without ShipTemp the ship-template field is empty.
                        resultValue = printModel.ShipTemp != null ? printModel.ShipTemp.GetCurrentContextForKitchenPrint() : "";
                        break;

                        case "kitchInfo":
                        resultValue = "";
                        break;


                    case "订单序号":
                        resultValue = printModel.FormatTicketIndexNum();
                        break;

                    default:
                        resultValue = "";
                        break;
                }
            }
            else
                if (model is KictchenTicketPrintItemModel)
                {
                    var itemModel = model as KictchenTicketPrintItemModel;
                    switch (field)
                    {
                        case "备注":
                            resultValue = itemModel.Remark;
                            break;
                        case "数量":
                            // isUpadte controls the zero trimming and left padding below. It is
                            // cleared only for the combined "改" text, which is printed as built.
                            bool isUpadte = true;
                            // PrintType 2 prints the per-print quantity and ignores all history
                            // comparisons.
                            if (itemModel.PrintType != null && itemModel.PrintType == 2)
                            {
                                resultValue = itemModel.OnePrintQuantity + "";
                            }
                            else
                            {
                            // In Chinese-food mode or CatteringPay2, a recorded history quantity
                            // that differs from Quantity prints the size of the change. For
                            // example, history 5 and quantity 3 print 2. Equal or missing history
                            // prints Quantity.
                            if (PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.CatteringPay2)
                            {
                                if (itemModel.HistoryQuantity != null && itemModel.HistoryQuantity > itemModel.Quantity)
                                {
                                    resultValue = itemModel.HistoryQuantity.Value - itemModel.Quantity+"";
                                }
                                else if (itemModel.HistoryQuantity != null && itemModel.HistoryQuantity < itemModel.Quantity)
                                {
                                    resultValue = (itemModel.Quantity - itemModel.HistoryQuantity.Value)+"";
                                }
                                else
                                {
                                    resultValue = itemModel.Quantity + "";
                                }
                            }
                            else if (itemModel.HistoryQuantity != null)
                            {
                                // For other industries with a history quantity: a quantity of 0
                                // prints the history, and a difference prints its size. Equal
                                // values print history, unit, then 【改 quantity unit】, with the
                                // unit 份 when the product has no base unit name.
                                var unit = string.IsNullOrEmpty(itemModel.Product?.baseUnitName) ? "份" : itemModel.Product.baseUnitName;
                                if (itemModel.Quantity == 0)
                                {
                                    resultValue = string.Format("{0}", itemModel.HistoryQuantity);
                                }
                                else if (itemModel.HistoryQuantity > itemModel.Quantity)
                                {
                                    resultValue = itemModel.HistoryQuantity.Value - itemModel.Quantity + "";
                                }
                                else if (itemModel.HistoryQuantity < itemModel.Quantity)
                                {
                                    resultValue = (itemModel.Quantity - itemModel.HistoryQuantity.Value) + "";
                                }
                                else
                                {
                                    resultValue = string.Format("{0}{2}【改{1}{2}】", itemModel.HistoryQuantity, itemModel.Quantity, unit);
                                    isUpadte = false;
                                }
                            }
                            else
                            {
                                resultValue = itemModel.Quantity + "";
                            }
                            }
                            if (isUpadte)
                            {
                                // Only the CatteringPay, KTV and CatteringPay2 industries have
                                // trailing zeros trimmed. The value is then right-aligned in four
                                // characters, and longer values stay as they are.
                                switch (PosClientContext.IndustryVersion)
                                {
                                    case IndustryVersion.CatteringPay:
                                    case IndustryVersion.KTV:
                                    case IndustryVersion.CatteringPay2:
                                        resultValue = resultValue.TrimZero();
                                        break;
                                    default:
                                        break;
                                }
                                resultValue = resultValue.PadLeft(4);
                            }
                            break;
                        case "单位":
                            // The unit is left empty whenever a history quantity exists. Otherwise
                            // it is the product's base unit, or 份 when that is missing, padded to
                            // three characters.
                            resultValue = itemModel.HistoryQuantity == null ? (string.IsNullOrEmpty(itemModel.Product?.baseUnitName) ? "份" : itemModel.Product.baseUnitName).PadRight(3) : String.Empty;
                            break;
                        case "单价":
                            // The product's sell price is used when a product is attached,
                            // otherwise the item Price. 折扣价 below always uses Price. Both are
                            // padded to five characters.
                            resultValue = itemModel.Product != null ? itemModel.Product.sellPrice.ToString().PadLeft(5) : itemModel.Price.ToString().PadLeft(5);
                            break;
                        case "折扣价":
                            resultValue = itemModel.Price.ToString().PadLeft(5);
                            break;
                        case "商品名称":
                            {
                                // Without a product name, the item's own ProductName is used, with
                                // an optional hotpot-type prefix. The attribute6 suffix and the
                                // 【打包】 marker apply only in the product branch. For example,
                                // hotpot type X, name Y, attribute6 Z and a take-away count give
                                // "【打包】X-Y-Z".
                                if (string.IsNullOrEmpty(itemModel.Product?.name))
                                {
                                    resultValue = string.IsNullOrEmpty(itemModel.HotpotType) ? itemModel.ProductName : String.Format("{0}-{1}", itemModel.HotpotType, itemModel.ProductName);
                                }
                                else
                                {
                                    var name = string.IsNullOrEmpty(itemModel.HotpotType) ? itemModel.Product.name : String.Format("{0}-{1}", itemModel.HotpotType, itemModel.Product.name);
                                    if (!string.IsNullOrEmpty(itemModel.Product.attribute6))
                                    {
                                        resultValue = name + "-" + itemModel.Product.attribute6;
                                    }
                                    else
                                    {
                                        resultValue = name;
                                    }
                                    if (itemModel.TakeAwayNum > 0)
                                        resultValue = "【打包】" + resultValue;
                                }
                                // The 【退】 marker is added last, so it stays in front of any 【打包】
                                // marker.
                                if ((PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.CatteringPay2) && itemModel.IsReturnProductName())
                                {
                                    resultValue = "【退】" + resultValue;
                                }
                            }
                            break;
                        case "套餐名称":
                            resultValue = itemModel.Package;
                            break;
                        case "顺序号":
                            // A sequence index of zero or less prints as empty.
                            if (itemModel.Index > 0)
                            {
                                resultValue = itemModel.Index + "";
                            }
                            else
                            {
                                resultValue = "";
                            }
                            break;

                        default:
                            resultValue = "";
                            break;
                    }
                }
                else
                {
                    resultValue = "";
                }
            return resultValue;
        }

        /// <summary>
        /// A ticket model returns Items whatever the collection name is. An item model returns
        /// PackageProducts only for 套餐商品, and every other case returns null.
        /// </summary>
        public IEnumerable ReadCollection(object model, string collectionName)
        {
            if (model is KictchenTicketPrintModel)
            {
                return (model as KictchenTicketPrintModel).Items;
            }
            else
                if (model is KictchenTicketPrintItemModel)
                {
                    var itemModel = model as KictchenTicketPrintItemModel;
                    switch (collectionName)
                    {
                        case "套餐商品":
                            return itemModel.PackageProducts;
                    }
                }
            return null;
        }

        /// <summary>
        /// This and the members below return null or do nothing, so the framework receives no
        /// template info, print quantity, graphics-unit margin or spec list from this reader.
        /// </summary>
        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
        {
            return null;
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get { return null; } }

        /// <summary>
        /// The category count and page sum are ignored.
        /// </summary>
        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }
    }
}
