/*
 * Supplies kitchen-ticket text to the template printing framework. It chooses printers and the
 * template, rewrites the template, and answers each placeholder and item collection from the
 * ticket and item models. GetTemplate depends on IsUseShipTemp, Flag and IsNotPrintItems, which
 * are set on the reader beforehand and are separate from the model's own Flag and IsNotPrintItems.
 * Pretreatment inserts the notification heading, the system-message footer and the package
 * headers, whose placeholders Read then fills. ReadCollection yields the ticket's items and each
 * package's member lines for the nested blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PosTouch.P;
using System.Text.RegularExpressions;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Service;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    public class KitchenTicketDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// Padding arguments are left 10, top 10, right 0, bottom 0.
        /// </summary>
        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        /// <summary>
        /// The width comes from the user's selected kitchen template setting, and the height is
        /// Int32.MaxValue, so the page has no fixed length.
        /// </summary>
        public KitchenTicketDataReader()
        {
            //厨打单据宽度（P:58-2,3-80）
            var kitchenPrinterTemplate = ObjectsContainer.GetObject<IUserOptionRepository>().Get().SelectedKitchenPrinterTemplate;
            PageSize = new Size(kitchenPrinterTemplate, Int32.MaxValue);
        }

        /// <summary>
        /// When true, GetTemplate returns only the kitchInfo placeholder, which Read turns into an
        /// empty string, so no item lines are produced.
        /// </summary>
        public bool IsNotPrintItems { get; set; }

        /// <summary>
        /// 模版纸张大小（以茅米列为单位）
        /// </summary>
        public Size PageSize { get; private set; }

        /// <summary>
        /// A kitchen ticket goes either to every LAN, NET or PRN adapter, when the print-all
        /// setting is on, or only to the network printer whose address equals the ticket's
        /// PrintAddress. Any other model gets the list back unchanged.
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            //厨打按IP网络同IP打印
            if (model is KictchenTicketPrintModel)
            {
                //补打单象征与全单打印
                var systemNotice = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.WhenPrintKitchenTicketPrintAllOrder, "0");
                if (systemNotice == "1")
                {
                    //所有下发打印机
                    var result = printers?.Where(T => T.PrintAdapterType == PrintAdapterType.LAN ||
                                                      T.PrintAdapterType == PrintAdapterType.NET || T.PrintAdapterType == PrintAdapterType.PRN).ToList();
                    if (result != null && result.Any())
                    {
                        foreach (var p in result)
                        {
                            if (p != null && p.Settings != null)
                            {
                                p.Settings.AutoOpenCashBox = false;
                            }
                        }
                    }

                    return result;
                }

                // In this branch printers must be non-null, because Where is called on it
                // directly.
                var km = model as KictchenTicketPrintModel;
                List<IPrintAdapter> prints = new List<IPrintAdapter>();

                // Example: two NetPrinter adapters both at the ticket's PrintAddress give a list
                // holding only the first. A NET adapter that is not a NetPrinter is skipped. If
                // nothing matches, the list is empty.
                printers = printers.Where(t => t.PrintAdapterType == PrintAdapterType.NET);
                if (printers.Count() > 0)
                {
                    foreach (IPrintAdapter print in printers)
                    {
                        if (print is NetPrinter)
                        {
                            NetPrinter tempPrint = (print as NetPrinter);
                            if (tempPrint.Address == km.PrintAddress)
                            {
                                // Every adapter added has already matched PrintAddress, so this
                                // check keeps the result to at most one adapter.
                                if (!prints.Any(t => (t as NetPrinter).Address == tempPrint.Address))
                                {
                                    prints.Add(print);
                                }
                            }
                        }
                    }
                }
                return prints;
            }

            return printers;
        }

        /// <summary>
        /// Example: TabletNumber "A3" with two items gives the Description "A3 共2个商品". A null or
        /// empty Items list leaves only the tablet number. DeviceName joins Name with PrintAddress
        /// in parentheses.
        /// </summary>
        public CommonProperty GetCommonProperty(object model)
        {
            var prop = new CommonProperty();

            if (model is KictchenTicketPrintModel)
            {
                string countDesc = string.Empty;
                var ticketModel = model as KictchenTicketPrintModel;
                if (ticketModel.Items?.Count > 0)
                {
                    countDesc = " 共" + ticketModel.Items.Count + "个商品";
                }

                prop.OrderSN = ticketModel.SN;
                prop.Description = ticketModel.TabletNumber + countDesc;
                prop.DeviceName = ticketModel.Name + "(" + ticketModel.PrintAddress + ")";
                prop.TableInfo = ticketModel.TabletNumber;
            }

            return prop;
        }

        /// <summary>
        /// 换桌换牌模板
        /// </summary>
        private string changeTableTemplate => "                  #{设备名}\n牌号：[%#{牌号} #{点送方式}%]\n时间：#{时间}  单号：#{单号}\n-----------------------------------------------\n\n";

        /// <summary>
        /// Checks run in order, and the first match wins: delivery template, then change-table
        /// layout, then info-only, then the user's kitchen template.
        /// </summary>
        public string GetTemplate()
        {
            var systemSetRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

            if (IsUseShipTemp)
            {
                //如果是外送下厨打，则使用外送模板
                return "#{kitchPrintUserShipTemp}";
            }

            // The setting defaults to "1", so the change-table layout is used only when Flag is 8
            // and the setting holds some other value.
            if (Flag == 8 && systemSetRepository.GetValue(SystemSettingKey.ChangeTableWhetherPrintInvoice, "1") != "1")
            {
                //如果不改单且是换桌，那么就预定义换桌模板。
                return this.changeTableTemplate;
            }

            if (IsNotPrintItems)
            {
                // Read resolves kitchInfo to an empty string, so only the parts added in
                // Pretreatment carry text.
                return "#{kitchInfo}";   //厨打模板调整：8寸打印，只能打6寸信息，不能超宽
            }

            return ObjectsContainer.GetObject<IUserOptionRepository>().Get().GetKitchenTemplate();
        }

        /// <summary>
        /// 当前是否使用外送的表头
        /// </summary>
        public bool IsUseShipTemp { get; set; }

        public int? Flag { get; set; }

        /// <summary>
        /// Works on a kitchen ticket template and on each item row template. An empty or null
        /// template is returned as it is.
        /// </summary>
        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            if (!string.IsNullOrEmpty(tpl))
            {
                if (model is KictchenTicketPrintModel)
                {
                    // Wraps the barcode placeholder inside a #BARCODE{} marker, keeping the same
                    // placeholder within it.
                    tpl = tpl.Replace("#{条形码}", "#BARCODE{#{条形码}}");
                    // Matches each line that contains the device-name placeholder, together with
                    // an optional leading newline and an optional [[ or [% prefix. It puts the
                    // notification-type line and a blank line before that match. Example:
                    // "[[#{设备名}]]\n" becomes "\n[%#{通知类型}%]\r\n\r\n[[#{设备名}]]\n".
                    tpl = Regex.Replace(tpl, @"(\n)?((\[\[)|(\[%))?.*?#{设备名}.*?\n", match => "\n[%#{通知类型}%]\r\n\r\n" + match.Value, RegexOptions.Multiline);
                    // Adds a footer whose system-message field Read fills from SystemNotice, or
                    // from FlagContent when SystemNotice is empty.
                    tpl = tpl + "\n[%[?注：#{系统消息}?]%]";

                }
                else if (model is KictchenTicketPrintItemModel)
                {
                    var item = model as KictchenTicketPrintItemModel;

                    // Only package lines that are not yet marked as printed get a package header.
                    if (!string.IsNullOrEmpty(item.Package) && !item.PackagePrintEnd)
                    {
                        if (item.PackageProducts != null)
                        {
                            // Trailing separator characters are trimmed before the row is wrapped
                            // in a nested block over the package members. For example,
                            // "#{商品名称}\n---\n" trims to "#{商品名称}".
                            var packTpl = "\n#item-套餐商品\n  " + tpl.TrimEnd('-', '\n', '\r', '.', '·') + "\n#item\n\n\n";
                            TemplateProcessor processor = new TemplateProcessor();
                            // The item is marked before expansion. Any Pretreatment call during
                            // ReplaceItems that receives this item as source therefore returns the
                            // row template unchanged and adds no second header.
                            item.PackagePrintEnd = true;
                            return "\n[[ * #{套餐名称}]]" + processor.ReplaceItems(packTpl, item, this);
                        }

                        // A member line gets the package header unless its source is a package
                        // already marked as printed.
                        var itemSource = source as KictchenTicketPrintItemModel;
                        if (itemSource != null && itemSource.PackagePrintEnd)
                        {
                            return tpl;
                        }
                        return tpl = "\n[[ * #{套餐名称}]]" + tpl; //只在第一个标记

                    }
                    return tpl;
                }
            }

            return tpl;
        }

        /// <summary>
        /// Unknown field names, and models that are neither ticket nor item, give an empty string.
        /// </summary>
        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            var val = "";

            if (model is KictchenTicketPrintModel)
            {
                var m = (KictchenTicketPrintModel)model;
                switch (field)
                {
                    case "设备名":
                        val = m.Name;
                        break;
                    case "通知类型":
                        val = m.FlagTitle;
                        break;
                    case "时间":
                        // Two-digit year, for example "24-03-05 14:07:09".
                        val = m.DateTime.ToString("yy-MM-dd HH:mm:ss");
                        break;
                    case "单号":
                    case "单据号":
                        // A null order number prints as "无", and the web order number and tablet
                        // number below do the same.
                        val = m.SN ?? "无";
                        break;
                    case "网单流水号":
                        val = m.WebOrderNo ?? "无";
                        break;
                    case "牌号":
                        val = m.TabletNumber ?? "无";
                        break;
                    case "派单序号":
                        val = m.daySeq ?? "";
                        break;
                    case "预约送达时间":
                        val = m.deliveryTime.HasValue ? m.deliveryTime.Value.ToString("yy-MM-dd HH:mm") : "";   //外送这边应该先填写的是送达时间
                        break;
                    case "预约时间":
                        val = m.deliveryTime.HasValue ? m.deliveryTime.Value.ToString("yy-MM-dd HH:mm") : "";
                        break;
                    case "人数":
                        // A null head count prints as "0".
                        val = (m.PeopleQuantity ?? 0).ToString();
                        break;
                    case "点送方式":
                        val = m.Delivery;
                        break;
                    case "收银员":
                        val = m.CashierName;
                        break;
                    case "导购员":
                        val = m.GuiderName;
                        break;
                    case "会员姓名":
                        val = m.CustomerName;
                        break;
                    case "会员电话":
                        val = m.CustomerTel;
                        break;
                    case "备注":
                        val = m.Remark;
                        break;
                    case "尾注":
                        val = ObjectsContainer.GetObject<IUserOptionRepository>().Get().GetLabelMessage();
                        break;
                    case "系统消息":
                        // Example: Flag 2 with no SystemNotice prints the hurry-up notice from
                        // FlagContent.
                        if (string.IsNullOrEmpty(m.SystemNotice)) val = m.FlagContent;
                        else val = m.SystemNotice ?? string.Empty;
                        break;
                    case "打印日期":
                        val = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    case "kitchPrintUserShipTemp":
                        //外送厨打，直接打印
                        if (m.ShipTemp != null)
                        {
                            val = m.ShipTemp.GetCurrentContextForKitchenPrint();
                        }
                        else
                        {
                            val = "";
                        }
                        break;
                    case "kitchInfo":
                        val = "";
                        break;
                    default:
                        val = "";
                        break;
                }
            }
            else if (model is KictchenTicketPrintItemModel)
            {
                KictchenTicketPrintItemModel m = (KictchenTicketPrintItemModel)model;
                switch (field)
                {
                    case "备注":
                        val = m.Remark;
                        break;
                    case "数量":
                        // Example: HistoryQuantity 2 and Quantity 0 with no unit name gives
                        // "2份【不做】". HistoryQuantity 2 and Quantity 3 with unit "碗" gives
                        // "2碗【改3碗】".
                        if (m.HistoryQuantity.HasValue)
                        {
                            // Product must be non-null here, and also for the unit, unit-price and
                            // product-name fields.
                            string units = string.IsNullOrEmpty(m.Product.baseUnitName) ? "份" : m.Product.baseUnitName;
                            if (m.Quantity == 0)
                            {
                                val = string.Format("{0}{1}【不做】", m.HistoryQuantity, units);
                            }
                            else
                            {
                                val = string.Format("{0}{2}【改{1}{2}】", m.HistoryQuantity, m.Quantity, units);
                            }
                        }
                        else
                        {
                            // Left-padded to four characters, so 1.5 gives " 1.5". A decimal keeps
                            // its scale, so 2.00m prints as "2.00".
                            val = m.Quantity.ToString().PadLeft(4);
                        }
                        break;
                    case "单位":
                        if (m.HistoryQuantity.HasValue)
                        {
                            // Left empty because the quantity text above already includes the
                            // unit.
                            val = string.Empty;
                        }
                        else
                        {
                            // An empty unit name falls back to "份". The result is right-padded to
                            // three characters.
                            val = (string.IsNullOrEmpty(m.Product.baseUnitName) ? "份" : m.Product.baseUnitName).PadRight(3);
                        }
                        break;
                    case "单价":
                        // The list price comes from the product, while the discount price below
                        // comes from the line's Price. Both are right-aligned to width five.
                        val = m.Product.sellPrice.ToString().PadLeft(5);
                        break;
                    case "折扣价":
                        val = m.Price.ToString().PadLeft(5);
                        break;
                    case "商品名称":
                        // Example: name "Noodles" with attribute6 "Large" gives "Noodles-Large".
                        // Indented lines get two leading spaces.
                        if (!string.IsNullOrEmpty(m.Product.attribute6))
                        {
                            val = m.Product.name + "-" + m.Product.attribute6;
                        }
                        else
                        {
                            val = m.Product.name;
                        }
                        if (m.IsIndent)
                        {
                            val = "  " + val;
                        }

                        break;
                    case "套餐名称":
                        val = m.Package;
                        break;
                    default:
                        val = "";
                        break;
                }
            }
            else
            {
                val = "";
            }

            return val;
        }

        /// <summary>
        /// A ticket returns its Items whatever name is asked for. An item returns its package
        /// members only for "套餐商品". Anything else returns null.
        /// </summary>
        public IEnumerable ReadCollection(object model, string collectionName)
        {
            if (model is KictchenTicketPrintModel)
            {
                return (model as KictchenTicketPrintModel).Items;
            }
            else if (model is KictchenTicketPrintItemModel)
            {
                KictchenTicketPrintItemModel m = (KictchenTicketPrintItemModel)model;
                if (collectionName == "套餐商品")
                {
                    return m.PackageProducts;
                }
            }

            return null;
        }

        /// <summary>
        /// This and the members below supply no template info, print count, spec list or margin
        /// unit, and ignore total-page counts.
        /// </summary>
        public TemplateInfo GetTemplateInfo()
        {
            return null;
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
            //不需要总页码  
        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit => null;
    }
}
