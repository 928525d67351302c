/*
 * Builds paged WPF FlowDocuments for a cashier ticket from a user print template loaded at
 * construction, and supplies field values to the printing framework. GetDocument parses the
 * template JSON, converts millimetre sizes to device-independent units and works out how many
 * pages the items table needs. For each page it then renders every text widget through
 * GetTableForText and the table widget through GetTable. Read turns a field name into text from a
 * TicketTemp or TicketItemTemp, and ReadForSum gives the numbers added into subtotals and sums.
 * Pages share state in sequence: the copied item list and the template's footer list are consumed
 * from the front as pages fill, the running sum dictionary is cleared once its row is printed, and
 * alreadyHaveTitle is reset at the start of each page.
 */
namespace PosTouch._Common.Printer.PrintDataReader
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.HostExtension.Common;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
    using PosTouch.P;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Forms;
    using System.Windows.Media;

    /// <summary>
    /// Acts as data provider, printer filter and task description for one ticket print. An instance
    /// keeps the template it loaded and the alreadyHaveTitle flag between calls, so the helpers
    /// must be called in widget order within each page.
    /// </summary>
    public class CashierTicketPrintDataProvider : IXpsPrintDataProvider, IPrinterFilter,
       IPrintTaskDescription
    {
        /// <summary>
        /// 自定义标记
        /// </summary>
        private const string CustomerizeString = "!@#$%customize%$#@!";
        /// <summary>
        /// 用户打印模板
        /// </summary>
        private UserPrintTemplate userPrintTemplate;

        /// <summary>
        /// 参数默认标题
        /// </summary>
        private Dictionary<string, string> ParamDefaultTitleDic = new Dictionary<string, string> {
            { "Sn", "流水单号" },
            { "TicketDateTime", "销售日期"},
            { "CustomerName", "客户名称"},
            { "CustomerTel", "客户电话"},
            { "CustomerAddress", "客户地址"},
            { "ShippingFee", "运费"},
            { "ServiceFee", "服务费"},
            { "PackageFee", "包装费"},
            { "Currency", "大写合计金额"},
            { "Distribution", "配货员"},
            { "Sender", "送货员"},
            { "Receiver", "收货人签名"},
            { "StoreTel", "门店电话"},
            { "StoreAddress", "门店地址"},
            { "Remark", "门店说明"},
            { "WebOrderCustomerName", "收货人名称"},
            { "WebOrderCustomerTel", "收货人电话"},
            { "WebOrderCustomerAddress", "收货人地址"},
            { "TableCardNo", "牌号"},
            { "Billing", "开单人"},
            { "Guider", "导购员"},
            { "ProductName", "商品名称"},
            { "ProductBarcode", "商品条码" },
            { "ItemUnitName", "单位" },
            { "BatchNo", "批次号" },
            { "ProductionDate", "生产日期" },
            { "ExpiryDate", "有效日期" },
            { "BatchDate", "批次日期" },
            { "ProductAttribute6", "规格"},
            { "ProductShelfLife", "保质期"},
            { "ProductSellPrice", "单价"},
            { "ManualDiscount", "折扣"},
            { "DiscountedPrice", "现价"},
            { "Quantity", "数量"},
            { "Attribute1", "自定义1"},
            { "Attribute2", "自定义2"},
            { "Attribute3", "自定义3"},
            { "Attribute4", "货号"},
            { "ProductAttribute1", "颜色"},
            { "ProductAttribute2", "尺码"},
            { "ProductOrderItemComment", "单品备注"},
            { "AuxiliaryNum", "辅助数量" },
            { "OrderArrears", "本单欠款" },
            { "TotalArrears", "客户总欠款"},
            { "TotalAmount", "单据总额"},
            { "TicketPayments", "支付" },
            { "TicketRemark", "备注" },
        };

        /// <summary>
        /// 构造器
        /// </summary>
        public CashierTicketPrintDataProvider(PrintType printType)
        {
            // Only the user-printer path loads a template. For any other print type
            // userPrintTemplate stays null, and GetDocument returns null instead of documents.
            if (printType == PrintType.UserPrinter)
            {
                // The repository is resolved from ObjectsContainer here, so the template is read
                // once per provider instance and reused by every GetDocument call.
                IUserPrintTemplateRepository userPrintTemplateRepository = ObjectsContainer.GetObject<IUserPrintTemplateRepository>();
                // Looks up the template stored for print type 103. If the repository returns null,
                // GetDocument also yields null.
                userPrintTemplate = userPrintTemplateRepository.GetUserPrintTemplateByPrintType(103);
            }
        }

        /// <summary>
        /// 纸张大小
        /// </summary>
        public System.Drawing.Size PageSize { get; set; }

        /// <summary>
        /// 边距大小
        /// </summary>
        public Padding Margin { get; set; }

        /// <summary>
        /// 带单位的边距
        /// </summary>
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit
        {
            get
            {
                // Always null. The page size and padding of the generated documents come from the
                // template JSON in GetDocument instead.
                return null;
            }
        }

        /// <summary>
        /// 按照输出流标识过滤打印机
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers,
          PrintAction action, object model)
        {
            // Keeps only adapters whose type is GDIPrinter. Action and model are not consulted, so
            // every ticket print goes to the same kind of printer. If building the query throws,
            // the error is logged and the input sequence is returned unchanged.
            try
            {
                //受单打印机过滤，统一过滤
                printers = printers.Where(T => T.PrintAdapterType == PrintAdapterType.GDIPrinter);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GDI打印机过滤失败：" + ex.ToString());
            }
            return printers;
        }

        /// <summary>
        /// 触发时机
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public CommonProperty GetCommonProperty(object model)
        {
            // Returns a default CommonProperty for every model, so no trigger setting depends on
            // the ticket.
            return new CommonProperty();
        }

        /// <summary>
        /// 读取字段的值
        /// </summary>
        /// <returns></returns>
        public string Read(object model, string field, string format = null,
          object source = null, IEnumerable sourceCollection = null)
        {
            // Starts empty. A model that is neither TicketTemp nor TicketItemTemp, or an item
            // field that no case handles, therefore returns an empty string.
            string strResult = string.Empty;

            // Ticket-level fields. Any field not listed here returns CustomerizeString rather than
            // empty text. This lets GetTableForText print the field name itself as literal text,
            // and lets GetTable blank an unknown footer.
            if (model is TicketTemp)
            {
                TicketTemp ticket = model as TicketTemp;
                if (ticket != null)
                {
                    switch (field)
                    {
                        case "Sn":
                            strResult = ticket.Sn;
                            break;
                        case "TicketDateTime":
                            // A missing date and DateTime.MinValue both print as empty. Any other
                            // date is formatted with a 24-hour clock down to the second.
                            strResult = ticket.CreateDate == null || ticket.CreateDate == DateTime.MinValue ? "" : ticket.CreateDate?.ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        case "CustomerName":
                            // Customer fields use null-conditional access. A ticket without a
                            // customer yields null here, and the final ?? turns that into an empty
                            // string.
                            strResult = ticket.Customer?.Name;
                            break;
                        case "CustomerTel":
                            strResult = ticket.Customer?.Tel;
                            break;
                        case "CustomerAddress":
                            strResult = ticket.Customer?.Address;
                            break;

                        case "ShippingFee":
                            // The fees are nullable. A null fee becomes an empty string through
                            // the final ??.
                            strResult = ticket.ShippingFee?.ToString();
                            break;
                        case "ServiceFee":
                            strResult = ticket.ServiceFee?.ToString();
                            break;
                        case "PackageFee":
                            strResult = ticket.PackageFee?.ToString();
                            break;
                        case "Currency":
                            // TotalAmount is passed as text, in its default string form, through
                            // AppConvert.MoneyToUpper.
                            strResult = AppConvert.MoneyToUpper(ticket.TotalAmount.ToString());
                            break;

                        case "StoreTel":
                            // Store phone and address come from SecurityContext.Account, not from
                            // the ticket.
                            strResult = SecurityContext.Account.Tel;
                            break;
                        case "StoreAddress":
                            strResult = SecurityContext.Account.Address;
                            break;

                        case "TableCardNo":
                            strResult = ticket.LineUP;
                            break;
                        case "Billing":
                            strResult = ticket.Cashier.Name;
                            break;
                        case "Guider":
                            strResult = ticket.GuiderName;
                            break;

                        case "OrderArrears":
                            // Arrears print as absolute values, in whatever format
                            // AppConvert.ToString gives. For example, a credit amount stored as
                            // -35 prints as 35.
                            strResult = AppConvert.ToString(Math.Abs(ticket.CreditAmount));
                            break;
                        case "TotalArrears":
                            // Without a customer, the total arrears print blank rather than as
                            // zero.
                            strResult = ticket.Customer == null ? "" : AppConvert.ToString(Math.Abs(ticket.Customer.owedAmount));
                            break;

                        case "TicketPayments":
                            strResult = ticket.PayMethod;
                            break;
                        case "TicketRemark":
                            strResult = ticket.EndNote;
                            break;
                        // These fields are recognised but have no data source here. They print
                        // empty instead of falling through to CustomerizeString and showing the
                        // field name.
                        case "Distribution":
                        case "Sender":
                        case "Receiver":
                        case "Remark":
                        case "WebOrderCustomerName":
                        case "WebOrderCustomerTel":
                        case "WebOrderCustomerAddress":
                            break;
                        // Not in ParamDefaultTitleDic. GetTableForText asks for it explicitly, to
                        // append a tail to the first single-field custom title on a page.
                        case "CustomerizeTitleTail":
                            strResult = ticket.CustomerizeTitleTail;
                            break;
                        default:
                            // Sentinel for unknown ticket fields. GetTableForText replaces it with
                            // the field name, and the footer loop in GetTable replaces it with
                            // blank text.
                            strResult = CustomerizeString;
                            break;
                    }
                }
            }
            // Item-level fields. Unlike the ticket branch there is no default case, so an unknown
            // item field yields an empty string, never the sentinel.
            if (model is TicketItemTemp)
            {
                TicketItemTemp ticketItem = model as TicketItemTemp;
                if (ticketItem != null)
                {
                    switch (field)
                    {
                        case "ProductName":
                            strResult = ticketItem.ProductName;
                            break;
                        case "ProductBarcode":
                            strResult = ticketItem.Barcode;
                            break;
                        case "ItemUnitName":
                            strResult = ticketItem.UnitName;
                            break;
                        case "BatchNo":
                            // Joins every batch number with a leading separator, then drops the
                            // first character. For example, batches "A" and "B" build ";A;B" and
                            // become "A;B". With no batches the result stays empty. GetTable later
                            // splits this text on ';' to draw one row per batch.
                            if (ticketItem.BatchCosts.Count > 0)
                            {
                                ticketItem.BatchCosts.ForEach(o => {
                                    strResult = strResult + ";" + o.batchNo;
                                });
                                strResult = strResult.Remove(0, 1);
                            }
                            break;
                        case "ProductionDate":
                            // As with the ticket date, a missing or MinValue production date
                            // prints blank. Only the date part is shown.
                            strResult = ticketItem.productionDate == null || ticketItem.productionDate == DateTime.MinValue ? "" : ticketItem.productionDate?.ToString("yyyy-MM-dd");
                            break;
                        case "ProductShelfLife":
                            // Shelf life is shown in days with the 天 suffix, so 30 becomes "30天".
                            // Null, zero or a negative value prints blank.
                            strResult = ticketItem.shelfLife == null || ticketItem.shelfLife <= 0 ? "" : ticketItem.shelfLife.ToString() + "天";
                            break;
                        case "ProductAttribute6":
                            strResult = ticketItem.Specs;
                            break;
                        case "ProductSellPrice":
                            // Unit price always shows two decimals, so 12.5 prints "12.50".
                            strResult = ticketItem.Price.ToString("F2");
                            break;
                        case "ManualDiscount":
                            // The discount is the promotion price as a percentage of the sell
                            // price. Price 20 with promotion price 15 gives 75 followed by "%". A
                            // zero price would divide by zero, so "**" is printed instead.
                            strResult = ticketItem.Price == 0 ? "**" : AppConvert.ToString((ticketItem.PromotionPrice / ticketItem.Price) * 100) + "%";
                            break;
                        case "DiscountedPrice":
                            strResult = AppConvert.ToString(AppConvert.ToDecimal(ticketItem.PromotionPrice));
                            break;
                        case "Quantity":
                            // Quantity prints with up to three decimals and no trailing zeros, so
                            // 2.500 prints "2.5" and 3 prints "3". A null quantity becomes empty
                            // through the final ??.
                            strResult = ticketItem.Quantity?.ToString("0.###");
                            break;
                        case "Attribute1":
                        case "ProductAttribute1":
                            // Attribute1 and ProductAttribute1 both read slot 1 of AttributeXs,
                            // and the same pairing holds for slot 2. A missing slot prints blank
                            // rather than throwing.
                            strResult = ticketItem.AttributeXs.ContainsKey(1) ? ticketItem.AttributeXs[1] : "";
                            break;
                        case "Attribute2":
                        case "ProductAttribute2":
                            strResult = ticketItem.AttributeXs.ContainsKey(2) ? ticketItem.AttributeXs[2] : "";
                            break;
                        case "Attribute3":
                            strResult = ticketItem.AttributeXs.ContainsKey(3) ? ticketItem.AttributeXs[3] : "";
                            break;
                        case "Attribute4":
                            strResult = ticketItem.AttributeXs.ContainsKey(4) ? ticketItem.AttributeXs[4] : "";
                            break;
                        case "ProductOrderItemComment":
                            strResult = ticketItem.ItemRemark;
                            break;
                        case "TotalAmount":
                            // Returns the item's amount as stored. ReadForSum converts the same
                            // value to decimal for totals.
                            strResult = ticketItem.Amount;
                            break;
                    }
                }
            }

            // Turns any null picked up above into an empty string, so callers can compare and
            // split the result without null checks.
            return strResult ?? "";
        }

        /// <summary>
        /// 求和运算方式
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public decimal ReadForSum(object model, string field)
        {
            // Starts at zero. Fields other than Quantity and TotalAmount, and any model that is
            // not a TicketItemTemp, therefore add nothing when GetTable builds subtotals and sums.
            decimal? sumResult = 0;
            if (model is TicketItemTemp)
            {
                TicketItemTemp ticketItemTemp = model as TicketItemTemp;
                if (ticketItemTemp != null)
                {
                    switch (field)
                    {
                        case "Quantity":
                            sumResult = ticketItemTemp.Quantity;
                            break;
                        case "TotalAmount":
                            // Amount is converted with Convert.ToDecimal, so its text must be a
                            // number the current culture can parse, or the conversion throws.
                            sumResult = Convert.ToDecimal(ticketItemTemp.Amount);
                            break;
                    }
                }
            }

            // A null quantity counts as zero.
            return sumResult ?? decimal.Zero;
        }

        private enum TableType
        {
            Text = 0,
            ContentTable = 1
        }

        /// <summary>
        /// 得到文档
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FlowDocument> GetDocument(object model)
        {
            // Without a template this returns null. A model that is not a ticket returns an empty
            // list instead.
            if (userPrintTemplate == null)
            {
                return null;
            }
            // The template JSON is parsed afresh on every call. Changes made below to the table
            // widget's attributes (page size, subtotal flag, consumed footers) therefore last only
            // for this call.
            UserPrintTemplateJson userPrintTemplateJson = JsonHelper.ToObject<UserPrintTemplateJson>(userPrintTemplate.JsonData);
            List<FlowDocument> documents = new List<FlowDocument>();
            // Only TicketTemp models produce pages. Any other model, including null, returns the
            // empty list.
            if (model != null&&model is TicketTemp)
            {
                List<Block> blocks = new List<Block>();
                TicketTemp ticketTemp = model as TicketTemp;

                //1mm=3.7795275590551185px
                double multiUnitCount = 3.7795275590551185;

                double printingPaperWidth = (Convert.ToDouble(userPrintTemplateJson.style.width.Replace("mm", ""))) * multiUnitCount; //纸张宽带            
                double printingPaperHeight = (Convert.ToDouble(userPrintTemplateJson.style.height.Replace("mm", ""))) * multiUnitCount; //纸张高度

                // Margins are plain millimetre numbers. The left value is reused for the right and
                // the top value for the bottom, so the page padding is always symmetric.
                double printingMarginLeft = (Convert.ToDouble(userPrintTemplateJson.printParam.left)) * multiUnitCount;
                double printingMarginTop = (Convert.ToDouble(userPrintTemplateJson.printParam.top)) * multiUnitCount;
                //设置打印页面边距（上下左右）
                Thickness printingMarginThickness = new Thickness(printingMarginLeft, printingMarginTop, printingMarginLeft, printingMarginTop);

                //billItems控件属性
                UserPrintTemplateJson.UserPrintTemplatePrintWidgets billItems = userPrintTemplateJson.widgets.FirstOrDefault(o => o.type.Contains("table"));
                // Works on a copy of the ticket's items, because GetTable removes printed items
                // from the front of this list page by page, and that must not change the ticket.
                List<TicketItemTemp> ticketItemTempList = new List<TicketItemTemp>(ticketTemp.TicketItems);
                bool isShowSubtotal = false;
                int remainCount = 0;
                int needPage = 1;
                // Only the first widget whose type contains "table" becomes the items table. With
                // no such widget, needPage stays 1 and a single page is produced.
                if (billItems != null) {
                    if (userPrintTemplateJson.printParam.isPaging)
                    {
                        // The page size counts every row that GetTable counts: item rows, the
                        // subtotal row, the sum row and the footer rows. The minimum starts at one
                        // and grows by one for a subtotal, one for a sum row and one per footer.
                        // The template's tableLine is raised to this minimum if it is smaller.
                        int everyPageCount = 1;//每页显示的数量
                        if (billItems.attr.isShowSubtotal)
                        {
                            everyPageCount++;
                            isShowSubtotal = true;
                        }
                        if (billItems.attr.sum.Count > 0)
                        {
                            everyPageCount++;
                            remainCount++;
                        }
                        if (billItems.attr.footer.Count > 0)
                        {
                            everyPageCount += billItems.attr.footer.Count;
                            remainCount += billItems.attr.footer.Count;
                        }
                        billItems.attr.CurrentPageCount = userPrintTemplateJson.printParam.tableLine > everyPageCount ? userPrintTemplateJson.printParam.tableLine : everyPageCount;
                        // With fewer items than one page holds, the subtotal row is dropped, and
                        // the full page size counts toward items in the division below.
                        if (ticketItemTempList.Count < billItems.attr.CurrentPageCount)
                        {
                            isShowSubtotal = false;
                        }
                        // Full pages are counted from item rows only. Each holds CurrentPageCount
                        // items, less one when a subtotal row is reserved. Leftovers (remainder
                        // items, their subtotal, the sum row and footers) add one page, and a
                        // second page if they exceed a page. Example: tableLine 10 with subtotal,
                        // one sum field and two footers gives a minimum of 5, so CurrentPageCount
                        // is 10. 23 items fill 2 pages of 9. The 5 left plus subtotal, sum and two
                        // footers make 9 rows, so 3 pages.
                        needPage = ticketItemTempList.Count / ((billItems.attr.CurrentPageCount) - (isShowSubtotal ? 1 : 0));
                        int remainder = ticketItemTempList.Count % ((billItems.attr.CurrentPageCount) - (isShowSubtotal ? 1 : 0));
                        // A single & is the non-short-circuit boolean AND. Both operands are plain
                        // values, so the result is the same as with &&.
                        if (remainder > 0 & isShowSubtotal)
                        {
                            remainCount++;
                        }
                        remainCount += remainder;
                        if (remainCount > 0)
                        {
                            needPage++;
                        }
                        if (remainCount > billItems.attr.CurrentPageCount)
                        {
                            needPage++;
                        }
                        // Writes the final decision back into the widget attributes, because
                        // GetTable reads isShowSubtotal and CurrentPageCount from there instead of
                        // receiving them as arguments.
                        billItems.attr.isShowSubtotal = isShowSubtotal;
                    }
                    else
                    {
                        //不需要分页处理
                        billItems.attr.isShowSubtotal = false;
                        // Without paging one page is built. A page size of int.MaxValue means
                        // GetTable never stops early, so every item, the sum row and all footers
                        // land on that page.
                        billItems.attr.CurrentPageCount = int.MaxValue;//每页显示的数量
                    }
                }
                // Running totals over all pages, one entry per sum field. The dictionary is passed
                // into every GetTable call, so the sum row shows the whole ticket's totals. A
                // field listed twice in sum makes Dictionary.Add throw.
                Dictionary<string, decimal> sumKeyValuePairs = new Dictionary<string, decimal> ();
                if (billItems != null)
                    billItems.attr.sum.ForEach(o => sumKeyValuePairs.Add(o, 0));
                // Each pass builds one page. The text widgets are drawn again on every page, while
                // the table continues from wherever the previous page stopped in the shared item
                // list, footer list and sum dictionary.
                while (needPage > 0)
                {
                    --needPage;
                    FlowDocument document = new FlowDocument
                    {
                        PageWidth = printingPaperWidth,
                        PageHeight = printingPaperHeight,
                        PagePadding = printingMarginThickness
                    };
                    // Reset for each page, so the CustomerizeTitleTail is appended at most once
                    // per page, to the first single-field custom text widget.
                    alreadyHaveTitle = false;
                    foreach (UserPrintTemplateJson.UserPrintTemplatePrintWidgets userPrintTemplateWidgets in userPrintTemplateJson.widgets)
                    {
                        // A widget type containing both "text" and "table" is treated as text,
                        // because this test comes first.
                        if (userPrintTemplateWidgets.type.Contains("text"))
                        {
                            document.Blocks.Add(GetTableForText(ticketTemp, multiUnitCount, userPrintTemplateWidgets.style, userPrintTemplateWidgets.attr));
                            continue;
                        }
                        if (userPrintTemplateWidgets.type.Contains("table"))
                        {
                            // Every table widget is rendered from billItems, the first table
                            // widget found, rather than from the widget being iterated.
                            document.Blocks.Add(GetTable(ticketTemp, ticketItemTempList, multiUnitCount, billItems.style, billItems.attr, sumKeyValuePairs));
                            continue;
                        }
                    }
                    documents.Add(document);
                }
            }
            return documents;
        }

        /// <summary>
        /// Per-page flag shared between GetDocument and GetTableForText. It becomes true once a
        /// custom title on the current page has received its tail.
        /// </summary>
        private bool alreadyHaveTitle { get; set; } = false;

        /// <summary>
        /// 得到文本块
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private Table GetTableForText(TicketTemp model,
            double multiUnitCount,
            Dictionary<string, string> widgetsStyle,
            UserPrintTemplatePrintWidgetsAttr widgetsAttr)
        {
            // Builds a borderless one-row table with one equal star column per field, so the
            // fields share the width evenly. The style dictionary must contain text-align,
            // font-size, font-family, font-weight, font-style and text-decoration, because each is
            // read with the indexer and a missing key throws.
            Table table = new Table();
            //设置对齐方式
            table.TextAlignment = GetTextAlignment(widgetsStyle["text-align"]);
            //设置字体样式
            double fontSize = (Convert.ToDouble(widgetsStyle["font-size"].Replace("mm", ""))) * multiUnitCount; //字体大小（单位：像素）
            FontFamily fontFamily = PrintBaseObjects.SetFontFamily(widgetsStyle["font-family"]);
            // Only "bold" (in any case) gives bold, and only "italic" gives italic. Any other text
            // falls back to normal.
            FontWeight fontWeight = widgetsStyle["font-weight"].ToLower().Equals("bold") ? FontWeights.Bold : FontWeights.Normal;
            FontStyle fontStyle = widgetsStyle["font-style"].ToLower().Equals("italic") ? FontStyles.Italic : FontStyles.Normal;
            TextDecorationCollection textDecorations = GetTextDecorations(widgetsStyle["text-decoration"]);
            //正文表格边距和线距
            table.Margin = new Thickness(0);
            table.LineHeight = 1;

            GridLength gridStarLength = new GridLength(1, GridUnitType.Star);
            // A null field list goes to the else branch, the same as an empty one, because the ?.
            // comparison is false.
            if (widgetsAttr.value?.Count > 0)
            {
                TableRowGroup rowGroup = new TableRowGroup();
                widgetsAttr.value.ForEach(o =>
                {
                    table.Columns.Add(new TableColumn
                    {
                        Width = gridStarLength
                    });
                });
                table.RowGroups.Add(rowGroup);

                TableRow row = new TableRow();
                widgetsAttr.value.ForEach(o =>
                {
                    //正文表格数据
                    string rowCellText = Read(model, o);
                    // When Read does not know a ticket field, it returns the sentinel, and the
                    // field name itself is printed, so fixed text stored as a field name prints
                    // as-is. Only the first such widget on a page that holds exactly one field
                    // gets CustomerizeTitleTail appended.
                    if (rowCellText== CustomerizeString)
                    {
                        rowCellText = o;
                        if (!alreadyHaveTitle && widgetsAttr.value.Count == 1)
                        {
                            alreadyHaveTitle = true;
                            rowCellText += Read(model, "CustomerizeTitleTail");
                        }
                    }
                    else if (widgetsAttr.isShowLabel)
                    {
                        // With labels on, the value is prefixed by a full-width colon and a
                        // caption. The caption is the template's own label first, then
                        // ParamDefaultTitleDic. For example, CustomerName with no template label
                        // prints "客户名称：" followed by the name. A field found in neither keeps just
                        // the colon and the value.
                        rowCellText = "：" + rowCellText;
                        if (widgetsAttr.label.ContainsKey(o))
                            rowCellText = widgetsAttr.label[o] + rowCellText;
                        else if (ParamDefaultTitleDic.ContainsKey(o))
                            rowCellText = ParamDefaultTitleDic[o] + rowCellText;
                    }
                    Run run = new Run(rowCellText)
                    {
                        FontSize = fontSize,
                        FontFamily = fontFamily,
                        FontWeight = fontWeight,
                        FontStyle = fontStyle,
                        TextDecorations = textDecorations
                    };
                    Paragraph paragraph = new Paragraph(run);

                    TableCell cell = new TableCell(paragraph);
                    row.Cells.Add(cell);
                });
                rowGroup.Rows.Add(row);
            }
            else
            {
                // With no fields, the widget still yields a one-cell row holding an empty run in
                // the widget's style, instead of an empty table.
                TableRowGroup rowGroup = new TableRowGroup();
                table.RowGroups.Add(rowGroup);
                //添加表格列
                TableRow row = new TableRow();
                table.Columns.Add(new TableColumn
                {
                    Width = gridStarLength
                });
                Run run = new Run()
                {
                    FontSize = fontSize,
                    FontFamily = fontFamily,
                    FontWeight = fontWeight,
                    FontStyle = fontStyle,
                    TextDecorations = textDecorations
                };
                Paragraph paragraph = new Paragraph(run);
                TableCell cell = new TableCell(paragraph);
                row.Cells.Add(cell);
                rowGroup.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// 得到表格
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private Table GetTable(TicketTemp model,List<TicketItemTemp> ticketItemTempList,
            double multiUnitCount,
            Dictionary<string, string> widgetsStyle,
            UserPrintTemplatePrintWidgetsAttr widgetsAttr,
            Dictionary<string, decimal> sumKeyValuePairs)
        {
            // Builds the bordered items table for one page: a numbered index column, one column
            // per field, a header row, this page's item rows, then, as room allows, the subtotal,
            // sum and footer rows. Each of those rows counts against CurrentPageCount. Printed
            // items are removed from ticketItemTempList and printed footers from
            // widgetsAttr.footer, so the next call continues where this one stopped.
            Table table = new Table();
            //设置对齐方式
            table.TextAlignment = GetTextAlignment(widgetsStyle["text-align"]);
            //设置字体样式
            double fontSize = (Convert.ToDouble(widgetsStyle["font-size"].Replace("mm", ""))) * multiUnitCount; //字体大小（单位：像素）
            FontFamily fontFamily = PrintBaseObjects.SetFontFamily(widgetsStyle["font-family"]);
            FontWeight fontWeight = widgetsStyle["font-weight"].ToLower().Equals("bold") ? FontWeights.Bold : FontWeights.Normal;
            FontStyle fontStyle = widgetsStyle["font-style"].ToLower().Equals("italic") ? FontStyles.Italic : FontStyles.Normal;
            TextDecorationCollection textDecorations = GetTextDecorations(widgetsStyle["text-decoration"]);

            // With no fields, nothing is added and the table comes back empty. The item list is
            // left untouched in that case.
            if (widgetsAttr.value.Count > 0) {
                //正文表格边距和线距
                table.Margin = new Thickness(0);
                table.LineHeight = 1;
                table.CellSpacing = 0;
                SolidColorBrush tableBrush = Brushes.Black;
                table.BorderBrush = tableBrush;
                table.BorderThickness = new Thickness(1);

                //添加表格列
                table.Columns.Add(new TableColumn
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                // Column widths are star weights from GetGridStarLength, with weight 1 for the
                // index column. For example, ProductName, Quantity and ProductSellPrice give
                // weights 1, 2, 1, 1, so the name column takes two fifths of the width.
                widgetsAttr.value.ForEach(o =>
                {
                    table.Columns.Add(new TableColumn
                    {
                        Width = new GridLength(GetGridStarLength(o), GridUnitType.Star)
                    });
                });
                //正文表格头部
                TableRowGroup rowGroup = new TableRowGroup();
                table.RowGroups.Add(rowGroup);
                //添加表格行数据
                TableRow row = new TableRow();
                // Caption of the index column. The header row is not counted in itemCount, so it
                // does not use up the page size.
                Run run = new Run("序号")
                {
                    FontSize = fontSize,
                    FontFamily = fontFamily,
                    FontWeight = fontWeight,
                    FontStyle = fontStyle,
                    TextDecorations = textDecorations
                };
                Paragraph paragraph = new Paragraph(run);

                TableCell cell = new TableCell(paragraph);
                row.Cells.Add(cell);

                widgetsAttr.value.ForEach(o =>
                {
                    //添加表格行标题
                    string rowHeadingsText = "";
                    // The template label is used only when labels are shown. Otherwise, or when
                    // the template has no label, ParamDefaultTitleDic supplies the header, and a
                    // field found in neither gets an empty header.
                    if(widgetsAttr.isShowLabel)
                    {
                        if (widgetsAttr.label.ContainsKey(o))
                            rowHeadingsText = widgetsAttr.label[o];
                        else if (ParamDefaultTitleDic.ContainsKey(o))
                            rowHeadingsText = ParamDefaultTitleDic[o];
                    }
                    else if (ParamDefaultTitleDic.ContainsKey(o))
                        rowHeadingsText = ParamDefaultTitleDic[o];
                    run = new Run(rowHeadingsText)
                    {
                        FontSize = fontSize,
                        FontFamily = fontFamily,
                        FontWeight = fontWeight,
                        FontStyle = fontStyle,
                        TextDecorations = textDecorations
                    };
                    paragraph = new Paragraph(run);

                    // Header cells draw only a left line, index cells only a top line, and data
                    // cells left plus top. Together with the table's outer border of 1, each inner
                    // grid line is drawn by one cell side.
                    cell = new TableCell(paragraph)
                    {
                        BorderBrush = tableBrush,
                        BorderThickness = new Thickness(1, 0, 0, 0)
                    };
                    row.Cells.Add(cell);
                });
                rowGroup.Rows.Add(row);

                // itemCount starts at zero in every call, so row numbers restart at 1 on each
                // page. It also counts the subtotal, sum and footer rows against the page size.
                int itemCount = 0;
                // Item rows allowed on this page: the page size, minus one row reserved for the
                // subtotal when it is shown.
                int everyPageCount = widgetsAttr.CurrentPageCount - (widgetsAttr.isShowSubtotal ? 1 : 0);
                // Per-page subtotals, fresh on each call, using the same fields as the sum.
                Dictionary<string, decimal> subtotalKeyValuePairs = new Dictionary<string, decimal>();
                widgetsAttr.sum.ForEach(o => subtotalKeyValuePairs.Add(o, decimal.Zero));

                foreach (TicketItemTemp ticketItem in ticketItemTempList)
                {
                    ++itemCount;
                    //添加表格行数据
                    row = new TableRow();
                    run = new Run(itemCount.ToString())
                    {
                        FontSize = fontSize,
                        FontFamily = fontFamily,
                        FontWeight = fontWeight,
                        FontStyle = fontStyle,
                        TextDecorations = textDecorations
                    };
                    paragraph = new Paragraph(run);

                    cell = new TableCell(paragraph)
                    {
                        BorderBrush = tableBrush,
                        BorderThickness = new Thickness(0, 1, 0, 0)
                    };
                    row.Cells.Add(cell);
                    widgetsAttr.value.ForEach(o =>
                    {
                        //求和集合
                        if (subtotalKeyValuePairs.ContainsKey(o)) subtotalKeyValuePairs[o] += ReadForSum(ticketItem, o);
                        if (sumKeyValuePairs.ContainsKey(o)) sumKeyValuePairs[o] += ReadForSum(ticketItem, o);
                        //正文表格数据
                        string rowCellText = Read(ticketItem, o);
                        // String.Split always returns at least one element, so every BatchNo cell
                        // takes this branch. Each batch number becomes its own row in a nested
                        // table, with a top line between rows, so "A;B" draws two rows. An empty
                        // value gives a single empty row.
                        if (o.Equals("BatchNo") && rowCellText.Split(';').Length > 0)
                        {
                            string[] batchRecord = rowCellText.Split(';');
                            Table cellTable = new Table() {
                                CellSpacing = 0
                            };                           
                            TableRowGroup rowBatchNoGroup = new TableRowGroup();
                            cellTable.RowGroups.Add(rowBatchNoGroup);
                            bool isFirst = true;
                            foreach (string item in batchRecord)
                            {
                                TableRow cellRow = new TableRow();
                                Run cellRun = new Run(item)
                                {
                                    FontSize = fontSize,
                                    FontFamily = fontFamily,
                                    FontWeight = fontWeight,
                                    FontStyle = fontStyle,
                                    TextDecorations = textDecorations
                                };
                                Paragraph cellParagraph = new Paragraph(cellRun);
                                if (isFirst)
                                {
                                    cellRow.Cells.Add(new TableCell(cellParagraph));
                                    isFirst = false;
                                }
                                else
                                {
                                    cellRow.Cells.Add(new TableCell(cellParagraph)
                                    {
                                        BorderBrush = tableBrush,
                                        BorderThickness = new Thickness(0, 1, 0, 0)
                                    });
                                }
                                rowBatchNoGroup.Rows.Add(cellRow);
                            }
                            TableCell tableCell= new TableCell(cellTable)
                            {
                                BorderBrush = tableBrush,
                                BorderThickness = new Thickness(1, 1, 0, 0)
                            };
                            row.Cells.Add(tableCell);
                        }
                        else
                        {
                            run = new Run(rowCellText)
                            {
                                FontSize = fontSize,
                                FontFamily = fontFamily,
                                FontWeight = fontWeight,
                                FontStyle = fontStyle,
                                TextDecorations = textDecorations
                            };
                            paragraph = new Paragraph(run);

                            cell = new TableCell(paragraph)
                            {
                                BorderBrush = tableBrush,
                                BorderThickness = new Thickness(1, 1, 0, 0)
                            };
                            row.Cells.Add(cell);
                        }
                    });
                    rowGroup.Rows.Add(row);
                    // Stops once this page's item quota is used. The remaining items stay in the
                    // list for the next page.
                    if ((itemCount) == everyPageCount)
                        break;
                }
                // Removes the rows just printed, so the head of the list is the first unprinted
                // item when the next page is built.
                if (itemCount <= everyPageCount)
                    ticketItemTempList.RemoveRange(0, itemCount);
                //小计
                if (widgetsAttr.isShowSubtotal && itemCount > 0)
                {
                    // The subtotal row appears only when subtotals are on and this page printed at
                    // least one item. It shows this page's totals for the sum fields and blank
                    // cells for the other fields, and it counts as one row of the page.
                    row = new TableRow();
                    run = new Run("小计")
                    {
                        FontSize = fontSize,
                        FontFamily = fontFamily,
                        FontWeight = fontWeight,
                        FontStyle = fontStyle,
                        TextDecorations = textDecorations
                    };
                    paragraph = new Paragraph(run);

                    cell = new TableCell(paragraph)
                    {
                        BorderBrush = tableBrush,
                        BorderThickness = new Thickness(0, 1, 0, 0)
                    };
                    row.Cells.Add(cell);
                    widgetsAttr.value.ForEach(o =>
                    {
                        string rowCellText = "";
                        if (subtotalKeyValuePairs.ContainsKey(o))
                        {
                            rowCellText = subtotalKeyValuePairs[o].ToString();
                        }
                        //正文表格数据
                        run = new Run(rowCellText)
                        {
                            FontSize = fontSize,
                            FontFamily = fontFamily,
                            FontWeight = fontWeight,
                            FontStyle = fontStyle,
                            TextDecorations = textDecorations
                        };
                        paragraph = new Paragraph(run);

                        cell = new TableCell(paragraph)
                        {
                            BorderBrush = tableBrush,
                            BorderThickness = new Thickness(1, 1, 0, 0)
                        };
                        row.Cells.Add(cell);
                    });
                    rowGroup.Rows.Add(row);
                    ++itemCount;
                }
                // A full page ends here, and the sum row and footers wait for a later page. Room
                // remains only when the items ran out before the page filled, so the sum row
                // follows the last item rows.
                if (itemCount == widgetsAttr.CurrentPageCount)
                    return table;
                //合计
                if (sumKeyValuePairs != null && sumKeyValuePairs.Count > 0)
                {
                    // Shows the running totals for the whole ticket. The shared dictionary is then
                    // cleared, so no later page repeats the row or keeps adding to it.
                    row = new TableRow();
                    run = new Run("合计")
                    {
                        FontSize = fontSize,
                        FontFamily = fontFamily,
                        FontWeight = fontWeight,
                        FontStyle = fontStyle,
                        TextDecorations = textDecorations
                    };
                    paragraph = new Paragraph(run);

                    cell = new TableCell(paragraph)
                    {
                        BorderBrush = tableBrush,
                        BorderThickness = new Thickness(0, 1, 0, 0)
                    };
                    row.Cells.Add(cell);
                    widgetsAttr.value.ForEach(o =>
                    {
                        string rowCellText = "";
                        if (sumKeyValuePairs.ContainsKey(o))
                        {
                            rowCellText = sumKeyValuePairs[o].ToString();
                        }
                        //正文表格数据
                        run = new Run(rowCellText)
                        {
                            FontSize = fontSize,
                            FontFamily = fontFamily,
                            FontWeight = fontWeight,
                            FontStyle = fontStyle,
                            TextDecorations = textDecorations
                        };
                        paragraph = new Paragraph(run);

                        cell = new TableCell(paragraph)
                        {
                            BorderBrush = tableBrush,
                            BorderThickness = new Thickness(1, 1, 0, 0)
                        };
                        row.Cells.Add(cell);
                    });
                    rowGroup.Rows.Add(row);
                    ++itemCount;
                    sumKeyValuePairs.Clear();
                }
                // The sum row uses up a page row too. If it filled the page, the footers move to
                // the next page.
                if (itemCount == widgetsAttr.CurrentPageCount)
                    return table;
                //footer
                int widgetsAttrFooterIndex = 0;
                // Each footer row pairs a caption from ParamDefaultTitleDic (template labels are
                // not used here) with the ticket value from Read. A field Read does not know
                // prints blank instead of the sentinel. The value cell spans value.Count columns,
                // which, with the caption in the index column, covers the full width.
                foreach (string foot in widgetsAttr.footer)
                {
                    string rowHeadingsText = "";
                    if (ParamDefaultTitleDic.ContainsKey(foot))
                        rowHeadingsText = ParamDefaultTitleDic[foot];
                    row = new TableRow();
                    run = new Run(rowHeadingsText)
                    {
                        FontSize = fontSize,
                        FontFamily = fontFamily,
                        FontWeight = fontWeight,
                        FontStyle = fontStyle,
                        TextDecorations = textDecorations
                    };
                    paragraph = new Paragraph(run);

                    cell = new TableCell(paragraph)
                    {
                        BorderBrush = tableBrush,
                        BorderThickness = new Thickness(0, 1, 0, 0)
                    };
                    row.Cells.Add(cell);

                    rowHeadingsText = "";
                    rowHeadingsText = Read(model, foot);
                    if (rowHeadingsText == CustomerizeString)
                        rowHeadingsText = "";
                    run = new Run(rowHeadingsText)
                    {
                        FontSize = fontSize,
                        FontFamily = fontFamily,
                        FontWeight = fontWeight,
                        FontStyle = fontStyle,
                        TextDecorations = textDecorations
                    };
                    paragraph = new Paragraph(run);

                    cell = new TableCell(paragraph)
                    {
                        BorderBrush = tableBrush,
                        BorderThickness = new Thickness(1, 1, 0, 0),
                        ColumnSpan = widgetsAttr.value.Count()
                    };
                    row.Cells.Add(cell);
                    rowGroup.Rows.Add(row);

                    ++itemCount;
                    ++widgetsAttrFooterIndex;
                    // Stops at a full page. Footers not yet printed stay at the front of the list.
                    if ((itemCount) == widgetsAttr.CurrentPageCount)
                        break;
                }
                if (itemCount == widgetsAttr.CurrentPageCount)
                {
                    // Removes the footers printed on this page from the template's footer list, so
                    // the next page starts with the first footer still missing. That list belongs
                    // to the JSON parsed in the current GetDocument call.
                    if (widgetsAttrFooterIndex > 0)
                        widgetsAttr.footer.RemoveRange(0, widgetsAttrFooterIndex);
                    return table;
                }
            }
            return table;
        }

        /// <summary>
        /// 获取对齐方式
        /// </summary>
        /// <param name="textAlignmentString"></param>
        /// <returns></returns>
        private System.Windows.TextAlignment GetTextAlignment(string textAlignmentString)
        {
            // Unknown or missing alignment values fall back to centred, the same as "center".
            switch (textAlignmentString)
            {
                case "left":
                    return System.Windows.TextAlignment.Left;
                case "center":
                    return System.Windows.TextAlignment.Center;
                case "right":
                    return System.Windows.TextAlignment.Right;
                default:
                    return System.Windows.TextAlignment.Center;
            }
        }

        /// <summary>
        /// 获取文本修饰方式
        /// </summary>
        /// <param name="textDecorationsString"></param>
        /// <returns></returns>
        private TextDecorationCollection GetTextDecorations(string textDecorationsString)
        {
            // Underline and line-through are recognised, the latter also with a leading space.
            // Anything else returns null, which leaves the text undecorated.
            switch (textDecorationsString)
            {
                case "underline":
                    return System.Windows.TextDecorations.Underline;//下划线
                case " line-through":
                case "line-through":
                    return System.Windows.TextDecorations.Strikethrough;//删除线
                default:
                    return null;//无
            }
        }

        /// <summary>
        /// 获取列宽度
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int GetGridStarLength(string columnName)
        {
            // Star weight for an item column: 2 for product name, barcode, batch number and
            // production date, and 1 for every other field.
            int rowWidth = 1;
            switch (columnName)
            {
                case "ProductName":
                case "ProductBarcode":
                case "BatchNo":
                case "ProductionDate":
                    rowWidth = 2;
                    break;
                default:
                    rowWidth = 1;
                    break;
            }
            return rowWidth;
        }
    }
}
