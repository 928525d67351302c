/*
 * Turns ticket lines into cashier product labels and sends them to label printing, both for a
 * reopened order (V_TicketItem lines) and for a normally settled ticket (TicketItem lines). Each
 * Print overload filters lines with IsCashierLabelProduct, works out the total label count and a
 * running 1-based label index, and calls a GetTagPrintValues or GetLabelDrivePrintValues overload
 * for each line. Those builders fill one label model per label and either render a template into a
 * string that they return, or queue a task on a print service themselves. Returned strings go to
 * AppPrinter.AddTagItem, and settings read on every call choose merge, smart-device and template
 * behaviour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch._Common.Printer.PrintDataReader.Label;

namespace PosTouch.P
{
    /// <summary>
    /// Holds no fields. Every setting, repository and printer is fetched from ObjectsContainer or
    /// static accessors at call time, so each call follows the current system settings.
    /// </summary>
    public class CashierLabelController
    {

        /// <summary>
        /// 打印收银条码（反结单）
        /// </summary>
        /// <param name="pendingOrderExtend">订单</param>
        /// <param name="table">桌台信息</param>
        /// <param name="customer">顾客信息</param>
        /// <param name="tableInfo">桌台名称</param>
        /// <param name="items">订单菜品</param>
        public void Print(PendingOrderExtend pendingOrderExtend, PeltaLin.Domain.Objects.RestaurantTable table, PeltaLin.Domain.Objects.Customer customer, string tableInfo, List<PeltaLin.Domain.Objects.V_TicketItem> items)
        {
            // labels collects template strings from the label-printer or smart-device path, and
            // labelDriveLabels collects those from the label-driver path. Both are handed to
            // AddTagItem at the end, even when a path did not run and its list is empty.
            var labels = new List<string>();
            var labelDriveLabels = new List<string>();
            // Fetched once and reused for every merge, smart-device and printer setting check in
            // this method. The builders fetch their own copy.
            var systemSettingRepository =
                    ObjectsContainer.GetObject<ISystemSettingRepository>(false);

            // Header text printed on each label as LineUp. For example, area "Hall" and table "A1"
            // give "Hall A1" when no tableInfo text is passed.
            string tableName = "";
            if (!string.IsNullOrEmpty(tableInfo))
            {
                tableName = tableInfo;
            }
            else
            {
                // Runs only when tableInfo is null or empty, so table must then be non-null
                // because its fields are read directly. If the area lookup returns null, the area
                // part is empty and the result starts with a space, as in " A1".
                tableName = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>(false).GetByUid(table.RestaurantAreaUId)?.Name + " " +
                      table.Name;
            }
            // Smart-device printing is on only when the setting text is exactly "1", and a missing
            // setting defaults to "0". When it is on, labels go through the first path below and
            // the label-driver path is skipped.
            var IsSmart = systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") == "1";
            // The first path runs for a label printer or a smart device, and its output collects
            // in labels.
            if (AppPrinter.IsLabelPrinter || IsSmart)
            {
                // Counts labels across the passed cashier-label items. With merge on it is one per
                // line, so three lines give 3. Otherwise it sums the quantities, so quantities 2
                // and 3 give 5.
                decimal totalLabelQty = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                        string.Empty)
                    ? items.Count(t => IsCashierLabelProduct(t.BelongProduct))
                    : items.Where(t => IsCashierLabelProduct(t.BelongProduct)).Sum(t => t.Quantity);
                // 1-based index of the first label of the next printed line, and skipped lines
                // leave it unchanged. Without merge, lines with quantities 2 and 3 start at 1 and
                // 3, and GetTagPrintValues numbers their labels 1–2 and 3–5, each out of a total
                // of 5.
                decimal currentIndex = 1;
                foreach (V_TicketItem item in items)
                {
                    // This is the same filter used for the total, so index and total count the
                    // same lines.
                    if (!IsCashierLabelProduct(item.BelongProduct))
                    {
                        continue;
                    }

                    // The table name goes in as mark and ends up as LineUp. On the smart-device
                    // path and with a GDI template, the builder queues its print tasks itself and
                    // returns nothing, so labels can stay empty while printing still happens.
                    labels.AddRange(GetTagPrintValues(item, tableName, item.GetTagAndRemark(), customer, currentIndex, totalLabelQty));
                    // Advances by one label per line under merge, or by the line quantity
                    // otherwise, which matches how the total was counted.
                    currentIndex += systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) ? 1 : item.Quantity;
                }
            }
            // Label-driver path. It needs the barcode printer setting to be "1" and smart-device
            // printing to be off. It can run together with the first path, so one line can produce
            // labels in both lists.
            if (systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodePrinterSet, "1", string.Empty) && !IsSmart) //标签驱动打印
            {
               // Same count as the total of the first path. It is computed here again because this
               // path can run without the first one.
               var totalLabelQuantity = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                        string.Empty)
                    ? items.Count(t => IsCashierLabelProduct(t.BelongProduct))
                    : items.Where(t => IsCashierLabelProduct(t.BelongProduct)).Sum(t => t.Quantity);
                // Restarts at 1, so label-driver labels are numbered on their own, independent of
                // the first path.
                var currentIndex = 1m;               
                foreach (V_TicketItem item in items)
                {
                    if (!IsCashierLabelProduct(item.BelongProduct))
                    {
                        continue;
                    }

                    // Pay method, serial number, deliverer and guider are passed as empty strings,
                    // and the table name is passed as lineUp. The current cashier and the customer
                    // are passed through unchanged.
                    labelDriveLabels.AddRange(GetLabelDrivePrintValues(item, Cashier.Current, "", "", tableName, "", "", currentIndex, totalLabelQuantity, out List<Dictionary<string, Image>> lstDicImgs, customer));
                    // Same index step as in the first path, so both paths number a given line
                    // alike.
                    currentIndex += systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) ? 1 : item.Quantity;
                }
            }
            // Hands both collections to the shared app printer. The line-up value is empty and the
            // last argument is null.
            AppPrinter.getAppPrinter().AddTagItem(
                labels,
                labelDriveLabels,
                "", null);
        }

        /// <summary>
        /// 打印收银条码（正常结单)
        /// </summary>
        /// <param name="ticket">小票</param>
        /// <param name="ticketItems">菜品</param>
        public void Print(Ticket ticket, List<TicketItem> ticketItems)
        {
            // Keeps only label-eligible lines. This filtered list feeds only the total count. The
            // loop below walks the full list and filters again, so skipped lines never advance the
            // index.
            var items = new List<TicketItem>();
            foreach (TicketItem item in ticketItems)
            {
                if (IsCashierLabelProduct(item.SdkProduct))
                {
                    items.Add(item);
                }
            }

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // Raw setting text, compared to "1" inside the loop. It defaults to an empty string
            // when the setting is missing, which leaves the label-driver path off.
            var labelDrivePrinter = systemSettingRepository.GetValue(SystemSettingKey.IsBarcodePrinterSet, "");
            // All payments of the ticket, whose pay methods are joined with commas. For example,
            // two payments with methods A and B give "A,B", and a ticket with no payments gives an
            // empty string.
            var ticketPaymentList = ObjectsContainer.GetObject<ITicketPaymentRepository>(false).GetTicketPaymentsByTicketUId(ticket.UId);
            var payMethod = string.Join(",", ticketPaymentList.Select(t => t.PayMethod).ToArray());
            var sn = ticket.Sn;
            // Line-up number printed on labels and passed to AddTagItem. A null TabletNO becomes
            // an empty string.
            var lineUp = ticket.TabletNO ?? "";
            var deliver = "";
            var lstDicImgs = new List<Dictionary<string, Image>>();
            // Collects both outputs: AttrPrint_01 for label-printer or smart-device strings, and
            // LabelDrivePrints for label-driver strings.
            var printContext = new AttrPrinter();
            // Merge prints one label per line, so the total is the number of filtered lines.
            // Otherwise it prints one label per unit, so quantities 2 and 3 give 5.
            var totalLabelQty = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                    string.Empty)
                ? items.Count
                : items.Sum(t => t.Quantity);
            // 1-based index of the first label of the current line. It is advanced only after both
            // builders have run for that line, so both see the same starting index.
            decimal currentIndex = 1;
            // Read once here to choose the paths. The builders read the same setting again for
            // every label to pick the model type.
            var isSmart =
                systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") == "1";
            foreach (TicketItem item in ticketItems)
            {
                // Taken before the eligibility check. It is null when the line has no guider.
                var guiderName = item.SdkGuider?.Name;
                if (!IsCashierLabelProduct(item.SdkProduct))
                {
                    continue;
                }
                // pushedAttrPrice is true here, so under merge the attribute price is not added to
                // TotalAmount a second time. The customer is rebuilt from the ticket's stored JSON
                // text on each call.
                if (AppPrinter.IsLabelPrinter || isSmart)
                {
                    printContext.AttrPrint_01.AddRange(GetTagPrintValues(item, Cashier.Current, payMethod, sn, lineUp,
                        deliver, guiderName, currentIndex, totalLabelQty, out lstDicImgs, true, webOrderNo: ticket.WebOrderNO,
                        reservationTime: ticket.ReservationTime,
                        customer: JsonHelper.ToObject<Customer>(ticket.Customer),
                        ticketUid: ticket.UId));
                }

                // Label-driver output is built only when the raw setting equals "1" and
                // smart-device printing is off. A line can get both kinds of labels.
                if (labelDrivePrinter == "1"&& !isSmart) //标签驱动打印
                {
                    printContext.LabelDrivePrints.AddRange(GetLabelDrivePrintValues(item, Cashier.Current, payMethod, sn, lineUp,
                        deliver, guiderName, currentIndex, totalLabelQty, out lstDicImgs, true, webOrderNo: ticket.WebOrderNO,
                        customer: JsonHelper.ToObject<Customer>(ticket.Customer),
                        ticketUid: ticket.UId));
                }

                // Steps by one under the merge setting, or by the line quantity otherwise. The
                // builders also treat weighed and barcode-scale products as merged, but this step
                // looks only at the merge setting.
                currentIndex += systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                    string.Empty)
                    ? 1
                    : item.Quantity;
            }

            // Sends both collected lists together with the ticket's line-up number.
            AppPrinter.getAppPrinter().AddTagItem(printContext.AttrPrint_01, printContext.LabelDrivePrints, lineUp, null);
        }

        /// <summary>
        /// 检查商品是否为「收银条码」应该打印的商品
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private static bool IsCashierLabelProduct(Product product)
        {
            // A line without a product never gets a label.
            if (product == null)
            {
                return false;
            }
            
            // A product whose attribute1 is "y" in either case always prints, whatever the user
            // setting below. A null attribute1 is treated as an empty string and so does not
            // match.
            if((product.attribute1??"").Equals("y", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // An unflagged product prints only when this user setting does not equal "1". Its
            // default is "0", so by default such products print.
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);//是否只打印保税品
            return !userConfigRepository.EqualsValue(UserConfigKeys.OnlyPrintBondedProduct, "1", "0");
        }
        /// <summary>
        /// 获取PrintValue（打印商品标签）
        /// </summary>
        /// <param name="item"></param>
        /// <param name="mark">生成到空间的标记/描述</param>
        /// <param name="tagStr"></param>
        /// <param name="customer"></param>
        /// <param name="index"></param>
        /// <param name="total"></param>
        /// <param name="ticketUid"></param>
        /// <returns></returns>
        public static List<String> GetTagPrintValues(V_TicketItem item, string mark,
            string tagStr, Customer customer, decimal index, decimal total,long ticketUid = 0)
        {
            // Receives rendered template strings only on the non-smart path with a non-GDI
            // template. Every other combination queues its own print task and adds nothing here.
            var lstPrint = new List<String>();

            // Loop counter that gives one label per unit. It is reset to 1 under merge.
            decimal qty = item.Quantity; //数量
            // Taken once, so every label of this line shares the same sale time, current date and
            // expiry base.
            var time = DateTime.Now; //时间
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            var labelTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false);
            //标签打印模板
            var templateTypeVal = systemSettingRepository.GetValue(SystemSettingKey.BarcodePrintTemplate, "0");
            // The template id comes from the setting text, which defaults to "0". Convert.ToInt64
            // throws on text that is not a whole number. A null template matches neither GDI check
            // below.
            var labelTemplate = labelTemplateRepository.GetLablePrintingTemplate(Convert.ToInt64(templateTypeVal));
            // A line counts as weighed only in the agricultural industry version or the
            // medicine-health second industry. Even then, the product repository must mark the
            // product as weighed.
            var isWeighProduct = (PosClientContext.IndustryVersion == IndustryVersion.Agricultural
                || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.SecondIndustryForMedicineHealth)
                                 && productRepository.IsWeighProduct(item.ProductUId);
            // Zero-based offset of the current label within this line. When labels are numbered
            // one per unit, it is added to index.
            int i = -1;
            //单独标签如果有数量，直接打印数量份
            var category = CategoryManager.GetCategoryByBarcode(item.BelongProduct?.barcode);
            // Printed product name. It is null when the line has no product.
            string printDate = item.BelongProduct?.name;
            // Merge gives one label for the whole line. The name is followed by " 数量:", the
            // quantity as decimal text and the base unit name. For example, quantity 3 and unit
            // "cup" append " 数量:3cup".
            if (systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                    string.Empty))
            {
                qty = 1;
                printDate += " 数量:" + item.Quantity + item.BelongProduct?.baseUnitName;
            }
            // Runs once per whole or partial unit. Quantity 2.5 passes the check at 2.5, 1.5 and
            // 0.5, giving three labels, and a zero or negative quantity gives none.
            while (qty-- > 0)
            {
                i += 1;
                // The setting is read again for each label. Any value other than "1" uses
                // CashierLabelPrinterTempModel, which can render into a string.
                if (systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") != "1")
                {
                    // Quantity is the full line quantity under merge or for weighed lines, else 1.
                    // TotalAmount is (promotional + additional price) × that quantity: 10 + 2 with
                    // quantity 3 under merge gives 36, otherwise 12 per label. Index is index for
                    // merged or weighed lines, else index + i. Flavor joins tags with commas and
                    // adds "x" plus the count above 1, as "Sugarx2,Ice". Expiry is today plus
                    // shelfLife days. The (int) casts drop fractions, so a total of 7.5 prints as
                    // 7.
                    var labelModel = new CashierLabelPrinterTempModel
                    {
                        Attribute2 = item.BelongProduct?.attribute2,
                        Attribute3 = item.BelongProduct?.attribute3,
                        Attribute6 = item.BelongProduct?.attribute6,
                        SellPrice2 = item.BelongProduct?.sellPrice2??0,
                        ProductDescription = item.BelongProduct?.description,
                        ProductFlavor =
                            item.Tags?.Count > 0
                                ? string.Join(",",
                                    item.Tags.Select(t => t.attributeName + (t.quantity > 1 ? "x" + t.quantity : "")))
                                : "",
                        Subtotal = item.PromotionalPrice + (item.AdditionalPrice ?? 0),
                        Barcode = item.BelongProduct?.barcode,
                        FullBarcode = item.BelongProduct?.fullBarcode,
                        CurrentDate = time.ToString("yyyy-MM-dd"),
                        ExpirationDate = time.AddDays(Convert.ToInt64(item.BelongProduct?.shelfLife??0)).ToString("yyyy-MM-dd"),
                        LineUp = mark,
                        ProductName = printDate,
                        ProductRemark = item.GetTagAndRemark(),
                        Quantity = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) || isWeighProduct ? item.Quantity : decimal.One,
                        RealPrice = item.PromotionalPrice,
                        SellPrice = item.Price,
                        TimeOfSale = time,
                        TotalAmount = (item.PromotionalPrice + (item.AdditionalPrice ?? 0)) * (systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) || isWeighProduct ? item.Quantity : decimal.One),
                        Unit = item.BelongProduct?.baseUnitName,
                        ProductionDate = item.BelongProduct?.productionDate,
                        ShelfLife = item.BelongProduct?.shelfLife,
                        Category = category?.name,
                        ProductUid = item.ProductUId,
                        Index = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) || isWeighProduct ? (int)index : (int)(index + i),
                        Total = (int)total
                    };

                    // A customer price from CustomerManagerEx is used only for a known customer
                    // (UId above zero) whose line has a product. Otherwise the product's
                    // customerPrice is used, or the line price when the product or that value is
                    // null.
                    if (customer != null && customer.UId > 0 && item.BelongProduct != null)
                    {
                        labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.BelongProduct);
                    }
                    else
                    {
                        labelModel.CustomerPrice = item.BelongProduct?.customerPrice??item.Price;
                    }
                    // The customer name is printed only for a known customer whose name is not
                    // empty.
                    if (customer != null && customer.UId > 0 && !String.IsNullOrEmpty(customer.Name))
                    {
                        labelModel.CustomerName = customer.Name;
                    }
                    // With a GDI template, the label is queued straight onto a print service, but
                    // only when IsCashierPrintV2 is "1" (its default). Any other value prints
                    // nothing and returns nothing for this label.
                    if (labelTemplate?.specType ==
                        (short)LabelSpecTypeEnum.ParamType4GDI)
                    {
                        if (systemSettingRepository.GetValue(SystemSettingKey.IsCashierPrintV2, "1") == "1")
                        {
                            PrintServiceFactory.Create().AddPrintTask(PrintAction.PrintText,
                                new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                        }
                    }
                    else
                    {
                        // A temporary print from the instruction template file, rendered into text
                        // that is added to the returned list.
                        var instance = new CashierLabelPrinterTemp(labelModel,
                            new CashierPrintParams
                            {
                                PrintType = PrintTypeEnum.Temporary,
                                FileName = "cashierLabel4Instruction.dpt"
                            });
                        lstPrint.Add(instance.GetPrintContext());
                    }
                }
                else
                {
                    // Smart-device model. It carries no description, category or customer name,
                    // and it is always queued here, so nothing is returned for it.
                    var labelModel = new PosTouch._Common.Printer.PrintDataReader.Label.NewCashierLabelPrinterTempModel
                    {
                        Attribute2 = item.BelongProduct?.attribute2,
                        Attribute3 = item.BelongProduct?.attribute3,
                        Attribute6 = item.BelongProduct?.attribute6,
                        SellPrice2 = item.BelongProduct?.sellPrice2??0,
                        ProductFlavor =
                            item.Tags?.Count > 0
                                ? string.Join(",",
                                    item.Tags.Select(t => t.attributeName + (t.quantity > 1 ? "x" + t.quantity : "")))
                                : "",
                        Subtotal = item.PromotionalPrice + (item.AdditionalPrice ?? 0),
                        Barcode = item.BelongProduct?.barcode,
                        FullBarcode = item.BelongProduct?.fullBarcode,
                        CurrentDate = time.ToString("yyyy-MM-dd"),
                        ExpirationDate = time.AddDays(Convert.ToInt64(item.BelongProduct?.shelfLife??0)).ToString("yyyy-MM-dd"),
                        LineUp = mark,
                        ProductName = printDate,
                        ProductRemark = item.GetTagAndRemark(),
                        Quantity = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) || isWeighProduct ? item.Quantity : decimal.One,
                        RealPrice = item.PromotionalPrice,
                        SellPrice = item.Price,
                        TimeOfSale = time,
                        TotalAmount = (item.PromotionalPrice + (item.AdditionalPrice ?? 0)) * (systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) || isWeighProduct ? item.Quantity : decimal.One),
                        Unit = item.BelongProduct?.baseUnitName,
                        ProductionDate = item.BelongProduct?.productionDate,
                        ShelfLife = item.BelongProduct?.shelfLife,
                        ProductUid = item.ProductUId,
                        Index = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1", string.Empty) || isWeighProduct ? (int)index : (int)(index + i),
                        Total = (int)total
                    };

                    if (customer != null && customer.UId > 0 && item.BelongProduct != null)
                    {
                        labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.BelongProduct);
                    }
                    else
                    {
                        labelModel.CustomerPrice = item.BelongProduct?.customerPrice??item.Price;
                    }

                    // A new print service is used for every label. A GDI template wraps the model
                    // for the GDI reader, and any other template goes to the label reader.
                    var printService = PrintServiceFactory.Create();
                    if (labelTemplate?.specType ==
                        (short)LabelSpecTypeEnum.ParamType4GDI)
                    {
                        printService.AddPrintTask(PrintAction.PrintText,
                            new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                    }
                    else
                    {
                        printService.AddPrintTask(PrintAction.PrintText,
                            labelModel, new LabelPrintDataReader(), null, null);
                    }
                }
            }

            // Empty when every label was queued directly.
            return lstPrint;
        }
        /// <summary>
        /// Builds label-driver labels for one reopened-order line. Several fields are read from
        /// item.BelongProduct without a null check, so the line must have a product. On the
        /// non-smart path with a non-GDI template, it renders one string per label and gathers any
        /// images the rendering produced. The smart-device path and GDI templates queue print tasks
        /// instead.
        /// </summary>
        public static List<String> GetLabelDrivePrintValues(V_TicketItem item, Cashier cashier,
            string payMethod, string sn, string lineUp, string deliver, string guiderName, decimal index, decimal total,
            out List<Dictionary<string, Image>> lstDicImgs, Customer customer,long ticketUid=0)
        {
            // Stays null unless at least one rendered label produced images.
            lstDicImgs = null;
            var lstPrint = new List<String>();
            var lstDicImg = new List<Dictionary<string, Image>>();
            Dictionary<string, Image> dicImgs = null;

            DateTime time = DateTime.Now;
            // Fallbacks for a line without a product. attribute1 holds the product's base unit
            // name and is printed as Unit.
            String barcode = "";
            String attribute1 = "";
            long guId = 0;
            var _productRepository =
                ObjectsContainer.GetObject<IProductRepository>(false);
            var isWeighProduct = (PosClientContext.IndustryVersion == IndustryVersion.Agricultural
                || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.SecondIndustryForMedicineHealth)
                                 && _productRepository.IsWeighProduct(item.ProductUId);

            if (item.BelongProduct != null)
            {
                barcode = item.BelongProduct.barcode;
                attribute1 = item.BelongProduct.baseUnitName;
            }

            // Only the first guider's UId is printed. A line with no guiders prints 0.
            if (item.GuiderList != null && item.GuiderList.Count > 0)
            {
                guId = item.GuiderList[0].GuiderUid;
            }

            // Discount as a percentage of the list price. For example, promotional price 8 on
            // price 10 gives 80. A zero price gives 100 and skips the division.
            decimal discount = (item.Price == 0 ? 100 : AppConvert.ToDecimal((item.PromotionalPrice / item.Price) * 100));
            // Attribute surcharge. A null value counts as 0.
            decimal attrPrice = item.AdditionalPrice ?? 0;
            var category = CategoryManager.GetCategoryByBarcode(item.BelongProduct?.barcode);
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            var labelTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false);
            //标签打印模板
            var templateTypeVal = systemSettingRepository.GetValue(SystemSettingKey.BarcodePrintTemplate, "0");
            // The template id comes from the setting, default "0", and a non-numeric value makes
            // Convert.ToInt64 throw. The template's specType decides between GDI queuing and
            // template rendering.
            var labelTemplate = labelTemplateRepository.GetLablePrintingTemplate(Convert.ToInt64(templateTypeVal));
            // Merged or weighed line: a single label carries the full quantity, with TotalAmount =
            // (promotional + attribute price) × quantity and Index = index. For example, 10 + 2
            // with quantity 3 gives 36.
            if (systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                    string.Empty) || isWeighProduct)
            {
                // The smart-device setting decides between the model that can render a string and
                // the one that is always queued.
                if (systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") != "1")
                {
                    // Besides product and price data, this model carries the cashier, pay method,
                    // serial number, guider, discount and ticket UId.
                    var labelModel = new CashierLabelPrinterTempModel
                    {
                        Attribute2 = item.BelongProduct.attribute2,
                        Attribute3 = item.BelongProduct.attribute3,
                        Attribute6 = item.BelongProduct.attribute6,
                        Attribute4 = item.BelongProduct.attribute4,
                        SellPrice2 = item.BelongProduct.sellPrice2 ?? 0,
                        ProductDescription = item.BelongProduct?.description,
                        ProductFlavor =
                            item.Tags?.Count > 0
                                ? string.Join(",",
                                    item.Tags.Select(t => t.attributeName + (t.quantity > 1 ? "x" + t.quantity : "")))
                                : "",
                        Subtotal = item.PromotionalPrice + attrPrice,
                        Barcode = barcode,
                        FullBarcode = item.BelongProduct?.fullBarcode,
                        Cashier = cashier,
                        CurrentDate = time.ToString("yyyy-MM-dd"),
                        Deliver = deliver,
                        Discount = discount,
                        ExpirationDate = time.AddDays(Convert.ToInt64(item.BelongProduct.shelfLife??0)).ToString("yyyy-MM-dd"),
                        GuiderName = guiderName,
                        GuiderUId = guId,
                        LineUp = lineUp,
                        PayMethod = payMethod,
                        ProductName = item.BelongProduct?.name,
                        ProductRemark = item.GetTagAndRemark(),
                        Quantity = item.Quantity,
                        RealPrice = item.PromotionalPrice,
                        SellPrice = item.Price,
                        SN = sn,
                        TicketUid = ticketUid,
                        TimeOfSale = time,
                        TotalAmount = (item.PromotionalPrice + attrPrice) * item.Quantity,
                        Unit = attribute1,
                        ProductionDate = item.BelongProduct?.productionDate,
                        ShelfLife = item.BelongProduct?.shelfLife,
                        Category = category?.name,
                        ProductUid = item.ProductUId,
                        Index = (int)index,
                        Total = (int)total
                    };

                    // A known customer with a product on the line gets the CustomerManagerEx
                    // price. Otherwise the product customerPrice is used, or the line price.
                    if (customer != null && customer.UId > 0 && item.BelongProduct != null)
                    {
                        labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.BelongProduct);
                    }
                    else
                    {
                        labelModel.CustomerPrice = item.BelongProduct?.customerPrice ?? item.Price;
                    }
                    if (customer != null && customer.UId > 0 && !String.IsNullOrEmpty(customer.Name))
                    {
                        labelModel.CustomerName = customer.Name;
                    }
                    // GDI templates are queued only when IsCashierPrintV2 is "1". With any other
                    // value, nothing is printed or returned for this label.
                    if (labelTemplate?.specType ==
                        (short) LabelSpecTypeEnum.ParamType4GDI)
                    {
                        if (systemSettingRepository.GetValue(SystemSettingKey.IsCashierPrintV2, "1") == "1")
                        {
                            PrintServiceFactory.Create().AddPrintTask(PrintAction.PrintText,
                                new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                        }
                    }
                    else
                    {
                        // Default print type with the cashierLabel.dpt template. Rendering can
                        // fill labelModel.OutResult with images.
                        var instance = new CashierLabelPrinterTemp(labelModel,
                            new CashierPrintParams
                            {
                                PrintType = default(PrintTypeEnum),
                                FileName = "cashierLabel.dpt"
                            });
                        lstPrint.Add(instance.GetPrintContext());
                        // Only non-null image sets are kept, so the image list can be shorter than
                        // the string list.
                        dicImgs = labelModel.OutResult;
                        if (dicImgs != null)
                        {
                            lstDicImg.Add(dicImgs);
                        }
                    }
                }
                else
                { 
                    // Smart-device model. It is always queued, so it adds nothing to either
                    // returned list.
                    var labelModel = new PosTouch._Common.Printer.PrintDataReader.Label.NewCashierLabelPrinterTempModel
                    {
                        Attribute2 = item.BelongProduct.attribute2,
                        Attribute3 = item.BelongProduct.attribute3,
                        Attribute6 = item.BelongProduct.attribute6,
                        SellPrice2 = item.BelongProduct.sellPrice2 ?? 0,
                        ProductFlavor =
                            item.Tags?.Count > 0
                                ? string.Join(",",
                                    item.Tags.Select(t => t.attributeName + (t.quantity > 1 ? "x" + t.quantity : "")))
                                : "",
                        Subtotal = item.PromotionalPrice + (item.AdditionalPrice ?? 0),
                        Barcode = barcode,
                        FullBarcode = item.BelongProduct?.fullBarcode,
                        Cashier = cashier,
                        CurrentDate = time.ToString("yyyy-MM-dd"),
                        Deliver = deliver,
                        Discount = discount,
                        ExpirationDate = time.AddDays(Convert.ToInt64(item.BelongProduct.shelfLife??0)).ToString("yyyy-MM-dd"),
                        GuiderName = guiderName,
                        GuiderUId = guId,
                        LineUp = lineUp,
                        PayMethod = payMethod,
                        ProductName = item.BelongProduct?.name,
                        ProductRemark = item.GetTagAndRemark(),
                        Quantity = item.Quantity,
                        RealPrice = item.PromotionalPrice,
                        SellPrice = item.Price,
                        SN = sn,
                        TicketUid = ticketUid,
                        TimeOfSale = time,
                        TotalAmount = (item.PromotionalPrice + (item.AdditionalPrice ?? 0)) *item.Quantity,
                        Unit = attribute1,
                        ProductionDate = item.BelongProduct?.productionDate,
                        ShelfLife = item.BelongProduct?.shelfLife,
                        ProductUid = item.ProductUId,
                        Index = (int)index,
                        Total = (int)total
                    };

                    if (customer != null && customer.UId > 0 && item.BelongProduct != null)
                    {
                        labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.BelongProduct);
                    }
                    else
                    {
                        labelModel.CustomerPrice = item.BelongProduct?.customerPrice ?? item.Price;
                    }

                    // New print service per label. The GDI reader is used for GDI templates and
                    // the label reader for any other template.
                    var printService = PrintServiceFactory.Create();
                    if (labelTemplate?.specType ==
                        (short) LabelSpecTypeEnum.ParamType4GDI)
                    {
                        printService.AddPrintTask(PrintAction.PrintText,
                            new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                    }
                    else
                    {
                        printService.AddPrintTask(PrintAction.PrintText,
                            labelModel, new LabelPrintDataReader(), null, null);
                    }
                }
            }
            else
            {
                // Non-merge line: one label per unit with quantity 1. TotalAmount is one unit's
                // promotional plus attribute price, and Index is index + i. For example, index 3
                // with quantity 2 gives labels 3 and 4.
                decimal qty = item.Quantity; //数量
                int i = -1;
                // Partial units count as a label: 1.5 passes the check at 1.5 and 0.5, giving two
                // labels.
                while (qty-- > 0)
                {
                    i += 1;
                    if (systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") != "1")
                    {
                        // Unlike the merge branch, TicketUid is not set on these models.
                        var labelModel = new CashierLabelPrinterTempModel
                        {
                            Attribute2 = item.BelongProduct.attribute2,
                            Attribute3 = item.BelongProduct.attribute3,
                            Attribute6 = item.BelongProduct.attribute6,
                            Attribute4 = item.BelongProduct.attribute4,
                            SellPrice2 = item.BelongProduct.sellPrice2 ?? 0,
                            ProductDescription = item.BelongProduct?.description,
                            ProductFlavor =
                                item.Tags?.Count > 0
                                    ? string.Join(",", item.Tags.Select(t => t.attributeName + (t.quantity > 1 ? "x" + t.quantity : "")))
                                    : "",
                            Subtotal = item.PromotionalPrice + attrPrice,
                            Barcode = barcode,
                            FullBarcode = item.BelongProduct?.fullBarcode,
                            Cashier = cashier,
                            CurrentDate = time.ToString("yyyy-MM-dd"),
                            Deliver = deliver,
                            Discount = discount,
                            ExpirationDate =time.AddDays(Convert.ToInt64(item.BelongProduct.shelfLife??0)).ToString("yyyy-MM-dd"),
                            GuiderName = guiderName,
                            GuiderUId = guId,
                            LineUp = lineUp,
                            PayMethod = payMethod,
                            ProductName = item.BelongProduct?.name,
                            ProductRemark = item.GetTagAndRemark(),
                            Quantity = decimal.One,
                            RealPrice = item.PromotionalPrice,
                            SellPrice = item.Price,
                            SN = sn,
                            TimeOfSale = time,
                            TotalAmount = item.PromotionalPrice + attrPrice,
                            Unit = attribute1,
                            ProductionDate = item.BelongProduct?.productionDate,
                            ShelfLife = item.BelongProduct?.shelfLife,
                            Category = category?.name,
                            ProductUid = item.ProductUId,
                            Index = (int)(index + i),
                            Total = (int)total
                        };
                        if (customer != null && customer.UId > 0 && item.BelongProduct != null)
                        {
                            labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.BelongProduct);
                        }
                        else
                        {
                            labelModel.CustomerPrice = item.BelongProduct?.customerPrice ?? item.Price;
                        }
                        if (customer != null && customer.UId > 0 && !String.IsNullOrEmpty(customer.Name))
                        {
                            labelModel.CustomerName = customer.Name;
                        }
                        if (labelTemplate?.specType ==
                            (short) LabelSpecTypeEnum.ParamType4GDI)
                        {
                            // As in the merge branch, a GDI template needs IsCashierPrintV2 to be
                            // "1" before anything is queued.
                            if (systemSettingRepository.GetValue(SystemSettingKey.IsCashierPrintV2, "1") == "1")
                            {
                                PrintServiceFactory.Create().AddPrintTask(PrintAction.PrintText,
                                    new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                            }
                        }
                        else
                        {
                            var instance = new CashierLabelPrinterTemp(labelModel,
                                new CashierPrintParams
                                {
                                    PrintType = default(PrintTypeEnum),
                                    FileName = "cashierLabel.dpt"
                                });
                            // Each rendered unit label adds its own string, and its images when
                            // present, in loop order.
                            lstPrint.Add(instance.GetPrintContext());
                            dicImgs = labelModel.OutResult;
                            if (dicImgs != null)
                            {
                                lstDicImg.Add(dicImgs);
                                labelModel.OutResult = null;
                            }
                        }
                    }
                    else
                    {
                        var labelModel = new PosTouch._Common.Printer.PrintDataReader.Label.NewCashierLabelPrinterTempModel
                        {
                            Attribute2 = item.BelongProduct.attribute2,
                            Attribute3 = item.BelongProduct.attribute3,
                            Attribute6 = item.BelongProduct.attribute6,
                            SellPrice2 = item.BelongProduct.sellPrice2 ?? 0,
                            ProductFlavor =
                                item.Tags?.Count > 0
                                    ? string.Join(",", item.Tags.Select(t => t.attributeName + (t.quantity > 1 ? "x" + t.quantity : "")))
                                    : "",
                            Subtotal = item.PromotionalPrice + (item.AdditionalPrice ?? 0),
                            Barcode = barcode,
                            FullBarcode = item.BelongProduct?.fullBarcode,
                            Cashier = cashier,
                            CurrentDate = time.ToString("yyyy-MM-dd"),
                            Deliver = deliver,
                            Discount = discount,
                            ExpirationDate =time.AddDays(Convert.ToInt64(item.BelongProduct.shelfLife??0)).ToString("yyyy-MM-dd"),
                            GuiderName = guiderName,
                            GuiderUId = guId,
                            LineUp = lineUp,
                            PayMethod = payMethod,
                            ProductName = item.BelongProduct?.name,
                            ProductRemark = item.GetTagAndRemark(),
                            Quantity = decimal.One,
                            RealPrice = item.PromotionalPrice,
                            SellPrice = item.Price,
                            SN = sn,
                            TimeOfSale = time,
                            TotalAmount = (item.PromotionalPrice + (item.AdditionalPrice ?? 0)),
                            Unit = attribute1,
                            ProductionDate = item.BelongProduct?.productionDate,
                            ShelfLife = item.BelongProduct?.shelfLife,
                            ProductUid = item.ProductUId,
                            Index = (int)(index + i),
                            Total = (int)total
                        };
                        // Same customer price rule as in the other models.
                        if (customer != null && customer.UId > 0 && item.BelongProduct != null)
                        {
                            labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.BelongProduct);
                        }
                        else
                        {
                            labelModel.CustomerPrice = item.BelongProduct?.customerPrice ?? item.Price;
                        }

                        // The smart path queues each unit label on its own print service and
                        // returns nothing for it.
                        var printService = PrintServiceFactory.Create();
                        if (labelTemplate?.specType ==
                            (short) LabelSpecTypeEnum.ParamType4GDI)
                        {
                            printService.AddPrintTask(PrintAction.PrintText,
                                new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                        }
                        else
                        {
                            printService.AddPrintTask(PrintAction.PrintText,
                                labelModel, new LabelPrintDataReader(), null, null);
                        }
                    }
                }
            }
            // Images are exposed only when at least one set was gathered. Otherwise lstDicImgs
            // stays null.
            if (lstDicImg.Count > 0)
            {
                lstDicImgs = lstDicImg;
            }

            return lstPrint;
        }
        /// <summary>
        /// 获取PrintValue（获取打印商品标签带规模）
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        /// <param name="total"></param>
        /// <param name="daySeq"></param>
        /// <param name="webOrderNo"></param>
        /// <param name="reservationTime"></param>
        /// <param name="customer"></param>
        /// <param name="deliverType"></param>
        /// <param name="orderRemark"></param>
        /// <param name="customerName"></param>
        /// <param name="isMergerPrint"></param>
        /// <param name="ticketUid"></param>
        /// <returns></returns>
        public static List<String> GetTagPrintValues(TicketItem item, Cashier cashier,
            string payMethod, string sn, string lineUp, string deliver, string guiderName, decimal index,
            decimal total, out List<Dictionary<string, Image>> lstDicImgs,bool pushedAttrPrice = false, string daySeq="",string platform="",
            string webOrderNo = "", DateTime? reservationTime = null
            ,Customer customer = null,int deliverType =(int)DeliveryType.ComingModel,string orderRemark="",string customerName = "", bool isMergerPrint = false, long ticketUid =0)
        {
            // Settled-ticket variant. It returns template strings only on the non-smart path with
            // a non-GDI template, and everything else is queued directly.
            var lstPrint = new List<String>();
            decimal qty = item.Quantity; //数量
            // Attribute surcharge, filled only under merge.
            decimal attrPrice = 0;
            DateTime time = DateTime.Now; //时间
            // Discount percentage from real price over sell price. For example, 9 over 12 gives
            // 75, and a zero sell price gives 100.
            decimal discount = item.SellPrice == 0
                ? 100
                : AppConvert.ToDecimal((item.RealPrice / item.SellPrice) * 100); //折扣
            // Amount printed on each label. Under merge it is the line total, plus the attribute
            // price unless pushedAttrPrice is true. Otherwise it is one unit's share.
            decimal totalAmount = item.TotalAmount; //合计
            long guId = 0; //导购员UId
            // UId of the first sale guider. With no sale guiders, the line's own UId is used when
            // it is positive, and otherwise 0.
            if (item.saleGuiderList != null && item.saleGuiderList.Count > 0)
            {
                guId = item.saleGuiderList[0].GuiderUid;
            }
            else if(item.UId>0)
            {
                guId =item.UId;
            }
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            var labelTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false);
            //标签打印模板
            var templateTypeVal = systemSettingRepository.GetValue(SystemSettingKey.BarcodePrintTemplate, "0");
            var labelTemplate = labelTemplateRepository.GetLablePrintingTemplate(Convert.ToInt64(templateTypeVal));

            // The isMergerPrint argument is replaced here. It is true under the merge setting, for
            // products the repository marks as weighed (with no industry check here), or when the
            // product's common attribute has isBarcodeScale set. A missing attribute row counts as
            // false.
            isMergerPrint = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                    string.Empty) || productRepository.IsWeighProduct(item.ProductUId)||Convert.ToBoolean(productRepository.GetProductCommonAttributeByProductUId(item.ProductUId)?.isBarcodeScale);
            if (isMergerPrint)
            {
                // One label for the whole line. The attribute price from GetAttrPrice(true, false)
                // is added only when positive and not already included. For example, total 30 with
                // attribute price 3 gives 33 when pushedAttrPrice is false and 30 when it is true.
                qty = 1;
                attrPrice = item.GetAttrPrice(true, false);
                if (attrPrice > 0 && !pushedAttrPrice)
                {
                    totalAmount += attrPrice;
                }
            }
            else
            {
                // Per-unit amount: total 30 over quantity 3 gives 10 on each of the three labels.
                // A zero quantity makes this decimal division throw DivideByZeroException.
                totalAmount =  item.TotalAmount / item.Quantity;
            }
            
            // Category looked up by the product barcode. A null result leaves Category null.
            var category = CategoryManager.GetCategoryByBarcode(item.SdkProduct?.barcode);
            int i = -1;
            // Runs exactly once under merge. Otherwise it runs once per whole or partial unit of
            // the line.
            while (qty-- > 0)
            {
                i += 1;
                // The setting is read again for each label to choose between the rendering model
                // and the always-queued smart model.
                if (systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") != "1")
                {
                    // Subtotal is GetAttrPrice(true, true) plus the sell price. Quantity is the
                    // line quantity under merge, else 1, and Index is index under merge, else
                    // index + i. The model also carries web order number, day sequence, platform,
                    // reservation time, delivery type and order remark.
                    var labelModel = new CashierLabelPrinterTempModel
                    {
                        Attribute2 = item.SdkProduct?.attribute2,
                        Attribute3 = item.SdkProduct?.attribute3,
                        Attribute6 = item.SdkProduct?.attribute6,
                        Attribute4 = item.SdkProduct?.attribute4,
                        SellPrice2 = item.SdkProduct?.sellPrice2??0,
                        ProductDescription = item.SdkProduct?.description,
                        ProductFlavor = item.GetProductAttributeName(),
                        Subtotal = item.GetAttrPrice(true, true) + item.SellPrice,
                        Barcode = item.Barcode,
                        FullBarcode = item.SdkProduct?.fullBarcode,
                        Cashier = cashier,
                        CurrentDate = time.ToString("yyyy-MM-dd"),
                        Deliver = deliver,
                        Discount = discount,
                        ExpirationDate = time.AddDays(Convert.ToInt64(item.SdkProduct?.shelfLife ?? 0)).ToString("yyyy-MM-dd"),
                        GuiderName = guiderName,
                        GuiderUId = guId,
                        LineUp = lineUp,
                        PayMethod = payMethod,
                        ProductName = item.Name,
                        ProductRemark = item.GetTagAndRemark(),
                        Quantity = isMergerPrint?item.Quantity:decimal.One,
                        RealPrice = item.RealPrice,
                        SellPrice = item.SellPrice,
                        SN = sn,
                        WebOrderNo = webOrderNo,
                        TicketUid = ticketUid,
                        TimeOfSale = time,
                        TotalAmount = totalAmount,
                        Unit = item.SdkProduct?.baseUnitName,
                        ProductionDate = item.SdkProduct?.productionDate,
                        ShelfLife = item.SdkProduct?.shelfLife, DaySeq = daySeq,
                        Platform = platform,
                        Category = category?.name,
                        ReservationTime = reservationTime,
                        ProductUid = item.ProductUId,
                        DeliverType = deliverType,
                        OrderRemark = orderRemark,
                        Index =isMergerPrint ? (int) index : (int) (index + i),
                        Total = (int) total
                    };
                    // A known customer with a product gets the CustomerManagerEx price. Otherwise
                    // the product's customerPrice is used, or the sell price when that is null.
                    if (customer != null && customer.UId > 0 && item.SdkProduct != null)
                    {
                        labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.SdkProduct);
                    }
                    else
                    {
                        labelModel.CustomerPrice = item.SdkProduct?.customerPrice ?? item.SellPrice;
                    }
                    // The name of a known customer comes first. Otherwise the customerName
                    // argument is used when it is not empty.
                    if (customer != null && customer.UId > 0 && !String.IsNullOrEmpty(customer.Name))
                    {
                        labelModel.CustomerName = customer.Name;
                    }
                    else if (!string.IsNullOrEmpty(customerName))
                    {
                        labelModel.CustomerName = customerName;
                    }
                    // Here GDI templates are queued without checking IsCashierPrintV2.
                    if (labelTemplate?.specType ==
                        (short)LabelSpecTypeEnum.ParamType4GDI)
                    {
                        PrintServiceFactory.Create().AddPrintTask(PrintAction.PrintText,
                            new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                    }
                    else
                    {
                        // A temporary print from the instruction template, rendered into text for
                        // the caller's AttrPrint_01 list.
                        var instance = new CashierLabelPrinterTemp(labelModel,
                            new CashierPrintParams { PrintType = PrintTypeEnum.Temporary, FileName = "cashierLabel4Instruction.dpt" });
                        lstPrint.Add(instance.GetPrintContext());
                    }
                }
                else
                {
                    // Smart-device model. It carries no description, category, customer name or
                    // order remark, and it is always queued.
                    var labelModel = new PosTouch._Common.Printer.PrintDataReader.Label.NewCashierLabelPrinterTempModel
                    {
                        Attribute2 = item.SdkProduct?.attribute2,
                        Attribute3 = item.SdkProduct?.attribute3,
                        Attribute6 = item.SdkProduct?.attribute6,
                        SellPrice2 = item.SdkProduct?.sellPrice2??0,
                        ProductFlavor = item.GetProductAttributeName(),
                        Subtotal = item.GetAttrPrice(true, true) + item.SellPrice,
                        Barcode = item.Barcode,
                        FullBarcode = item.SdkProduct?.fullBarcode,
                        Cashier = cashier,
                        CurrentDate = time.ToString("yyyy-MM-dd"),
                        Deliver = deliver,
                        Discount = discount,
                        ExpirationDate = time.AddDays(Convert.ToInt64(item.SdkProduct?.shelfLife ?? 0)).ToString("yyyy-MM-dd"),
                        GuiderName = guiderName,
                        GuiderUId = guId,
                        LineUp = lineUp,
                        PayMethod = payMethod,
                        ProductName = item.Name,
                        ProductRemark = item.GetTagAndRemark(),
                        Quantity = isMergerPrint?item.Quantity:decimal.One,
                        RealPrice = item.RealPrice,
                        SellPrice = item.SellPrice,
                        SN = sn,
                        WebOrderNo = webOrderNo,
                        TicketUid = ticketUid,
                        TimeOfSale = time,
                        TotalAmount = totalAmount,
                        Unit = item.SdkProduct?.baseUnitName,
                        ProductionDate = item.SdkProduct?.productionDate,
                        ShelfLife = item.SdkProduct?.shelfLife, DaySeq = daySeq,
                        Platform = platform,
                        ProductUid = item.ProductUId,
                        ReservationTime = reservationTime,
                        DeliverType = deliverType,
                        Index =isMergerPrint ? (int) index : (int) (index + i),
                        Total = (int) total
                    };
                    if (customer != null && customer.UId > 0 && item.SdkProduct != null)
                    {
                        labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.SdkProduct);
                    }
                    else
                    {
                        labelModel.CustomerPrice = item.SdkProduct?.customerPrice ?? item.SellPrice;
                    }

                    // New print service per label. The GDI reader is used for GDI templates and
                    // the label reader otherwise.
                    var printService = PrintServiceFactory.Create();
                    if (labelTemplate?.specType ==
                        (short)LabelSpecTypeEnum.ParamType4GDI)
                    {
                        printService.AddPrintTask(PrintAction.PrintText,
                            new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                    }
                    else
                    {
                        printService.AddPrintTask(PrintAction.PrintText,
                            labelModel, new LabelPrintDataReader(), null, null);
                    }
                }
            }
            // Always hands back an empty image list, because this builder gathers no images.
            lstDicImgs = new List<Dictionary<string, Image>>();
            return lstPrint;
        }
        /// <summary>
        /// Label-driver variant for settled tickets. It uses the same merge rule, guider choice and
        /// amounts as the TicketItem GetTagPrintValues, but renders with cashierLabel.dpt and
        /// gathers images into lstDicImgs. On the non-merge, non-smart path, TimeOfSale takes the
        /// line's own Datetime instead of the current time.
        /// </summary>
        public static List<String> GetLabelDrivePrintValues(TicketItem item, Cashier cashier,
            string payMethod, string sn, string lineUp, string deliver, string guiderName, decimal index, decimal total, out List<Dictionary<string, Image>> lstDicImgs, 
            bool pushedAttrPrice = false, string daySeq = "", string platform = "",
            string webOrderNo = "",Customer customer = null,
            int deliverType = (int)DeliveryType.ComingModel, string orderRemark = "", string customerName = "",
            DateTime? reservationTime = null, bool isMergerPrint = false, long ticketUid = 0)
        {
            // Stays null unless a rendered label produced images.
            lstDicImgs = null;
            var lstPrint = new List<String>();
            decimal qty = item.Quantity; //数量

            var lstDicImg = new List<Dictionary<string, Image>>();
            Dictionary<string, Image> dicImgs = null;
            DateTime time = DateTime.Now; //时间

            // Discount percentage from real price over sell price. A zero sell price gives 100.
            decimal discount = item.SellPrice == 0
                ? 100
                : AppConvert.ToDecimal((item.RealPrice / item.SellPrice) * 100); //折扣
            decimal attrPrice = 0;
            decimal totalAmount = item.TotalAmount; //合计
            long guId = 0;
            // First sale guider's UId. Otherwise the line's own UId when it is positive, else 0.
            if (item.saleGuiderList != null && item.saleGuiderList.Count > 0)
            {
                guId = item.saleGuiderList[0].GuiderUid;
            }
            else if (item.UId > 0)
            {
                guId = item.UId;
            }

            // One print-parameter object shared by every rendered label of this line.
            var dynamicProFormat = new CashierPrintParams
            {
                PrintType = default(PrintTypeEnum), FileName = "cashierLabel.dpt"
            };
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            var labelTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false);
            //标签打印模板
            var templateTypeVal = systemSettingRepository.GetValue(SystemSettingKey.BarcodePrintTemplate, "0");
            var labelTemplate = labelTemplateRepository.GetLablePrintingTemplate(Convert.ToInt64(templateTypeVal));

            var category = CategoryManager.GetCategoryByBarcode(item.SdkProduct?.barcode);
            // Same merge rule as the other TicketItem builder: the merge setting, a weighed
            // product, or a barcode-scale flag. A missing attribute row counts as false.
            isMergerPrint = systemSettingRepository.EqualsValue(SystemSettingKey.IsBarcodeMergePrint, "1",
                    string.Empty) || productRepository.IsWeighProduct(item.ProductUId) || Convert.ToBoolean(
                    productRepository.GetProductCommonAttributeByProductUId(item.ProductUId)?.isBarcodeScale);
            // Merge loops once, so the whole line becomes one label.
            if (isMergerPrint)
            {
                qty = 1;
            }
            int i = -1;
            while (qty-- > 0)
            {
                i += 1;
                // The merge choice is checked inside the loop. Because qty was set to 1, the loop
                // runs once, and the attribute price is added to totalAmount at most once.
                if (isMergerPrint)
                {
                    // Attribute price from GetAttrPrice(true, false). It is added only when it is
                    // positive and pushedAttrPrice is false.
                    attrPrice = item.GetAttrPrice(true, false);
                    if (attrPrice > 0 && !pushedAttrPrice)
                    {
                        totalAmount += attrPrice;
                    }
                    if (systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") != "1")
                    {
                        // Carries the merged line: its full quantity, the line total as
                        // TotalAmount and the unchanged index.
                        var labelModel = new CashierLabelPrinterTempModel
                        {
                            Attribute2 = item.SdkProduct?.attribute2,
                            Attribute3 = item.SdkProduct?.attribute3,
                            Attribute6 = item.SdkProduct?.attribute6,
                            Attribute4 = item.SdkProduct?.attribute4,
                            SellPrice2 = item.SdkProduct?.sellPrice2 ?? 0,
                            ProductDescription = item.SdkProduct?.description,
                            ProductFlavor = item.GetProductAttributeName(),
                            Subtotal = item.GetAttrPrice(true, true) + item.SellPrice,
                            Barcode = item.Barcode,
                            FullBarcode = item.SdkProduct?.fullBarcode,
                            Cashier = cashier,
                            CurrentDate = time.ToString("yyyy-MM-dd"),
                            Deliver = deliver,
                            Discount = discount,
                            ExpirationDate =
                                time.AddDays(Convert.ToInt64(item.SdkProduct?.shelfLife ?? 0)).ToString("yyyy-MM-dd"),
                            GuiderName = guiderName,
                            GuiderUId = guId,
                            LineUp = lineUp,
                            PayMethod = payMethod,
                            ProductName = item.Name,
                            ProductRemark = item.GetTagAndRemark(),
                            Quantity = isMergerPrint?item.Quantity:decimal.One,
                            RealPrice = item.RealPrice,
                            SellPrice = item.SellPrice,
                            SN = sn,
                            TimeOfSale = time,
                            TotalAmount = totalAmount,
                            Unit = item.SdkProduct?.baseUnitName,
                            ProductionDate = item.SdkProduct?.productionDate,
                            ShelfLife = item.SdkProduct?.shelfLife, DaySeq = daySeq,
                            Platform = platform,
                            WebOrderNo = webOrderNo,
                            TicketUid = ticketUid,
                            Category = category?.name,
                            ProductUid = item.ProductUId,
                            DeliverType = deliverType,
                            OrderRemark = orderRemark,
                            ReservationTime = reservationTime,
                            Index = isMergerPrint ? (int) index : (int) (index + i),
                            Total = (int) total
                        };
                        // Same customer price rule: CustomerManagerEx for a known customer with a
                        // product, otherwise the product customerPrice or the sell price.
                        if (customer != null && customer.UId > 0 && item.SdkProduct != null)
                        {
                            labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.SdkProduct);
                        }
                        else
                        {
                            labelModel.CustomerPrice = item.SdkProduct?.customerPrice ?? item.SellPrice;
                        }
                        // Falls back to the customerName argument when there is no known customer
                        // with a name.
                        if (customer != null && customer.UId > 0 && !String.IsNullOrEmpty(customer.Name))
                        {
                            labelModel.CustomerName = customer.Name;
                        }
                        else if (!string.IsNullOrEmpty(customerName))
                        {
                            labelModel.CustomerName = customerName;
                        }
                        // GDI templates are queued here without any IsCashierPrintV2 check.
                        if (labelTemplate?.specType ==
                            (short)LabelSpecTypeEnum.ParamType4GDI)
                        {
                            PrintServiceFactory.Create().AddPrintTask(PrintAction.PrintText,
                                new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                        }
                        else
                        {
                            // Rendered with the shared parameters. Images are kept when rendering
                            // produced any.
                            var instance = new CashierLabelPrinterTemp(labelModel, dynamicProFormat);
                            lstPrint.Add(instance.GetPrintContext());
                            dicImgs = labelModel.OutResult;
                            if (dicImgs != null)
                            {
                                lstDicImg.Add(dicImgs);
                            }
                        }
                    }
                    else
                    {
                        // Smart-device model, always queued. It has no description, category,
                        // order remark, reservation time or customer name.
                        var labelModel = new PosTouch._Common.Printer.PrintDataReader.Label.NewCashierLabelPrinterTempModel
                        {
                            Attribute2 = item.SdkProduct?.attribute2,
                            Attribute3 = item.SdkProduct?.attribute3,
                            Attribute6 = item.SdkProduct?.attribute6,
                            SellPrice2 = item.SdkProduct?.sellPrice2 ?? 0,
                            ProductFlavor = item.GetProductAttributeName(),
                            Subtotal = item.GetAttrPrice(true, true) + item.SellPrice,
                            Barcode = item.Barcode,
                            FullBarcode = item.SdkProduct?.fullBarcode,
                            Cashier = cashier,
                            CurrentDate = time.ToString("yyyy-MM-dd"),
                            Deliver = deliver,
                            Discount = discount,
                            ExpirationDate =
                                time.AddDays(Convert.ToInt64(item.SdkProduct?.shelfLife ?? 0)).ToString("yyyy-MM-dd"),
                            GuiderName = guiderName,
                            GuiderUId = guId,
                            LineUp = lineUp,
                            PayMethod = payMethod,
                            ProductName = item.Name,
                            ProductRemark = item.GetTagAndRemark(),
                            Quantity = isMergerPrint?item.Quantity:decimal.One,
                            RealPrice = item.RealPrice,
                            SellPrice = item.SellPrice,
                            SN = sn,
                            TimeOfSale = time,
                            TotalAmount = totalAmount,
                            Unit = item.SdkProduct?.baseUnitName,
                            ProductionDate = item.SdkProduct?.productionDate,
                            ShelfLife = item.SdkProduct?.shelfLife, DaySeq = daySeq,
                            Platform = platform,
                            WebOrderNo = webOrderNo,
                            TicketUid = ticketUid,
                            ProductUid = item.ProductUId,
                            DeliverType = deliverType,
                            Index = isMergerPrint ? (int) index : (int) (index + i),
                            Total = (int) total
                        };
                        if (customer != null && customer.UId > 0 && item.SdkProduct != null)
                        {
                            labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.SdkProduct);
                        }
                        else
                        {
                            labelModel.CustomerPrice = item.SdkProduct?.customerPrice ?? item.SellPrice;
                        }

                        // New print service per label, with the reader chosen by template type.
                        var printService = PrintServiceFactory.Create();
                        if (labelTemplate?.specType ==
                            (short)LabelSpecTypeEnum.ParamType4GDI)
                        {
                            printService.AddPrintTask(PrintAction.PrintText,
                                new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                        }
                        else
                        {
                            printService.AddPrintTask(PrintAction.PrintText,
                                labelModel, new LabelPrintDataReader(), null, null);
                        }
                    }

                }
                else
                {
                    // Recomputed from the item on each pass rather than accumulated, so total 30
                    // over quantity 3 puts 10 on every label. A zero quantity throws
                    // DivideByZeroException.
                    totalAmount = item.TotalAmount/item.Quantity;
                    if (systemSettingRepository.GetValue(SystemSettingKey.IsApplySmartDevicePrint, "0") != "1")
                    {
                        // TimeOfSale takes the line's own Datetime here, while the printed current
                        // date and expiry still use the current time. Quantity is 1 and Index is
                        // index + i.
                        var labelModel = new CashierLabelPrinterTempModel
                        {
                            Attribute2 = item.SdkProduct?.attribute2,
                            Attribute3 = item.SdkProduct?.attribute3,
                            Attribute6 = item.SdkProduct?.attribute6,
                            Attribute4 = item.SdkProduct?.attribute4,
                            SellPrice2 = item.SdkProduct?.sellPrice2 ?? 0,
                            ProductDescription = item.SdkProduct?.description,
                            ProductFlavor = item.GetProductAttributeName(),
                            Subtotal = item.GetAttrPrice(true, true) + item.SellPrice,
                            Barcode = item.Barcode,
                            FullBarcode = item.SdkProduct?.fullBarcode,
                            Cashier = cashier,
                            CurrentDate = time.ToString("yyyy-MM-dd"),
                            Deliver = deliver,
                            Discount = discount,
                            ExpirationDate =
                                time.AddDays(Convert.ToInt64(item.SdkProduct?.shelfLife ?? 0)).ToString("yyyy-MM-dd"),
                            GuiderName = guiderName,
                            GuiderUId = guId,
                            LineUp = lineUp,
                            PayMethod = payMethod,
                            ProductName = item.Name,
                            ProductRemark = item.GetTagAndRemark(),
                            Quantity = isMergerPrint?item.Quantity:decimal.One,
                            RealPrice = item.RealPrice,
                            SellPrice = item.SellPrice,
                            SN = sn,
                            TimeOfSale = item.Datetime,
                            TotalAmount = totalAmount,
                            Unit = item.SdkProduct?.baseUnitName,
                            ProductionDate = item.SdkProduct?.productionDate,
                            ShelfLife = item.SdkProduct?.shelfLife, DaySeq = daySeq,
                            Platform = platform,
                            WebOrderNo = webOrderNo,
                            TicketUid = ticketUid,
                            Category = category?.name,
                            ProductUid = item.ProductUId,
                            DeliverType = deliverType,
                            OrderRemark = orderRemark,
                            ReservationTime = reservationTime,
                            Index = isMergerPrint ? (int) index : (int) (index + i),
                            Total = (int) total
                        };
                        // Same customer price and customer name rules as in the merge branch.
                        if (customer != null && customer.UId > 0 && item.SdkProduct != null)
                        {
                            labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.SdkProduct);
                        }
                        else
                        {
                            labelModel.CustomerPrice = item.SdkProduct?.customerPrice ?? item.SellPrice;
                        }
                        if (customer != null && customer.UId > 0 && !String.IsNullOrEmpty(customer.Name))
                        {
                            labelModel.CustomerName = customer.Name;
                        }
                        else if (!string.IsNullOrEmpty(customerName))
                        {
                            labelModel.CustomerName = customerName;
                        }
                        // GDI templates are queued without an IsCashierPrintV2 check. Other
                        // templates render with the shared parameters.
                        if (labelTemplate?.specType ==
                            (short)LabelSpecTypeEnum.ParamType4GDI)
                        {
                            PrintServiceFactory.Create().AddPrintTask(PrintAction.PrintText,
                                new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                        }
                        else
                        {
                            var instance = new CashierLabelPrinterTemp(labelModel, dynamicProFormat);
                            // Each unit label adds one string, and its images when present, in
                            // loop order.
                            lstPrint.Add(instance.GetPrintContext());
                            dicImgs = labelModel.OutResult;
                            if (dicImgs != null)
                            {
                                lstDicImg.Add(dicImgs);
                                labelModel.OutResult = null;
                            }
                        }
                    }
                    else
                    {
                        // Smart-device unit label, always queued and never returned. It sets the
                        // current time as TimeOfSale.
                        var labelModel = new PosTouch._Common.Printer.PrintDataReader.Label.NewCashierLabelPrinterTempModel
                        {
                            Attribute2 = item.SdkProduct?.attribute2,
                            Attribute3 = item.SdkProduct?.attribute3,
                            Attribute6 = item.SdkProduct?.attribute6,
                            SellPrice2 = item.SdkProduct?.sellPrice2 ?? 0,
                            ProductFlavor = item.GetProductAttributeName(),
                            Subtotal = item.GetAttrPrice(true, true) + item.SellPrice,
                            Barcode = item.Barcode,
                            FullBarcode = item.SdkProduct?.fullBarcode,
                            Cashier = cashier,
                            CurrentDate = time.ToString("yyyy-MM-dd"),
                            Deliver = deliver,
                            Discount = discount,
                            ExpirationDate =
                                time.AddDays(Convert.ToInt64(item.SdkProduct?.shelfLife ?? 0)).ToString("yyyy-MM-dd"),
                            GuiderName = guiderName,
                            GuiderUId = guId,
                            LineUp = lineUp,
                            PayMethod = payMethod,
                            ProductName = item.Name,
                            ProductRemark = item.GetTagAndRemark(),
                            Quantity = isMergerPrint?item.Quantity:decimal.One,
                            RealPrice = item.RealPrice,
                            SellPrice = item.SellPrice,
                            SN = sn,
                            TimeOfSale = time,
                            TotalAmount = totalAmount,
                            Unit = item.SdkProduct?.baseUnitName,
                            ProductionDate = item.SdkProduct?.productionDate,
                            ShelfLife = item.SdkProduct?.shelfLife, DaySeq = daySeq,
                            Platform = platform,
                            WebOrderNo = webOrderNo,
                            TicketUid = ticketUid,
                            ProductUid = item.ProductUId,
                            DeliverType = deliverType,
                            Index = isMergerPrint ? (int) index : (int) (index + i),
                            Total = (int) total
                        };
                        if (customer != null && customer.UId > 0 && item.SdkProduct != null)
                        {
                            labelModel.CustomerPrice = CustomerManagerEx.GetCustomerPrice(customer, item.SdkProduct);
                        }
                        else
                        {
                            labelModel.CustomerPrice = item.SdkProduct?.customerPrice ?? item.SellPrice;
                        }

                        // New print service for each unit label.
                        var printService = PrintServiceFactory.Create();
                        if (labelTemplate?.specType ==
                            (short)LabelSpecTypeEnum.ParamType4GDI)
                        {
                            printService.AddPrintTask(PrintAction.PrintText,
                                new NewCashierGDIPrinterTempModel(labelModel), new GDIPrintDataReader(), null, null);
                        }
                        else
                        {
                            printService.AddPrintTask(PrintAction.PrintText,
                                labelModel, new LabelPrintDataReader(), null, null);
                        }
                    }
                }
            }
            // Images are exposed only when at least one set was gathered. Otherwise lstDicImgs
            // stays null.
            if (lstDicImg.Count > 0)
            {
                lstDicImgs = lstDicImg;
            }

            return lstPrint;
        }
    }
}
