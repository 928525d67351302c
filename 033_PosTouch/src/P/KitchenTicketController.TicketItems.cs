/*
 * Turns a ticket and its items into kitchen print jobs. First it fills one header print model from
 * the ticket, and from the online order when one is passed or found by web order number. It then
 * walks the items: each item with a product becomes an item model, which is copied once for every
 * printer and rule that the printer check accepts. Each copy is grouped into per-printer tasks by
 * print type and copy index. Finished tasks go to the print service with a data reader chosen by
 * template and print type. Last, the collected items are sent to the summary "total" printer when
 * that printer is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PeltaLin.Domain.Objects;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using PosTouch.DAL;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services;
using Newtonsoft.Json;

namespace PosTouch.P
{
    partial class KitchenTicketController
    {
        /// <summary>
        /// 添加到厨房打印
        /// </summary>
        /// <param name="ticket">小票信息</param>
        /// <param name="ticketItems">订单项</param>
        /// <param name="wechatIdentify">微信识别码</param>
        /// <param name="flag">打印区分标记</param>
        /// <param name="isHostPrint">是否主机打印</param>
        public void AddToKitchenPrint(Ticket ticket, IEnumerable<TicketItem> ticketItems, string wechatIdentify = null, int? flag = null, string lineUp = "", string deliveryType = "", ShipTemp shipTemp = null, SocketOrder socketOrder = null, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null, KictchenTicketPrintModel printModel = null, bool isHostPrint = false, List<SocketOrderItem> socketOrderPackageItems = null)
        {
            // A caller may pass a partly filled model, for example with Flag already set; only a
            // missing one is created here.
            printModel ??= new KictchenTicketPrintModel();
            // Copies the items into a list so the later queries can run over them many times; null
            // input becomes an empty list, which yields no item models or tasks.
            ticketItems = ticketItems?.ToList() ?? new List<TicketItem>();

            // Product uids of every item, including items without a product, are queried in one
            // batch for the KDS process set.
            printModel.KdsProcessProductUids = QueryKdsProcessProductUids(ticketItems.Select(item => item.ProductUId));

            printModel.SetDataAdapter(ticket);
            printModel.daySeq = ticket.daySeq;
            printModel.deliveryTime = ticket.ReservationTime;
            printModel.ShipTemp = shipTemp;
            printModel.PrintSize = TagKitchenTicketDataReader.GetSummaryPrinterSize();
            printModel.KDSUid = ticket.UId;
            printModel.PeopleQuantity = ticket.Peoples;
            printModel.IsHotpotBase = ticket.selfServiceOrderExtData?.isHotpotBase;

            // The area uid comes from the ticket's table; a missing table gives 0, which the
            // online order may replace below.
            var areaId = RestaurantTableService.GetRestaurantTableByUId(ticket.TableUId)?.RestaurantAreaUId ?? 0;

            //如果没有传订单，再尝试通过webOrderNo获取，某些情况下线上订单打印厨房小票时可能未传订单
            if (socketOrder == null && !string.IsNullOrEmpty(ticket.WebOrderNO))
            {
                // Falls back to a lookup by web order number, so online orders still carry their
                // order data when the caller passes none.
                socketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(ticket.WebOrderNO);
            }
            printModel.SocketOrder = socketOrder;
            if (socketOrder != null)
            {
                printModel.ReservationOrDeliveryTimeEnd = socketOrder.ReservationOrDeliveryTimeEnd;
                // Only when the table gave no area, the area is resolved by the order's area and
                // table names; both names must be non-empty.
                if (areaId == 0 && !string.IsNullOrEmpty(socketOrder.RestaurantAreaName) && !string.IsNullOrEmpty(socketOrder.RestaurantTableName))
                {
                    areaId = RestaurantTableService.GetRestaurantTable(socketOrder.RestaurantAreaName, socketOrder.RestaurantTableName, 0)?.RestaurantAreaUId ?? 0;
                }
                // When an order exists, its line-up value replaces whatever lineUp the caller
                // passed.
                lineUp = ObjectsContainer.GetObject<ITicketServices>().GetLineUp(socketOrder);

                // True when either the reservation time or the delivery time is set and later than
                // DateTime.MinValue; a default DateTime counts as unset.
                printModel.IsReservation = (socketOrder.ReservationTime != null && socketOrder.ReservationTime > DateTime.MinValue) || (socketOrder.DeliveryTime != null && socketOrder.DeliveryTime > DateTime.MinValue);
            }
            var cashier = ticket.SdkCashier;
            if (cashier != null)
            {
                // Printed as "Name/JobNumber", for example "Li/007".
                printModel.CashierName = cashier.Name + "/" + cashier.JobNumber;
            }
            printModel.WebOrderNo = ticket.WebOrderNO;
            if (!string.IsNullOrEmpty(ticket.Sn))
            {
                // Keeps only the last four characters of the serial number, so "ABC12345" prints
                // as "2345".
                printModel.SN = ticket.Sn.Substring(ticket.Sn.Length - 4);
            }


            // Hang-order uids are copied only when the list has entries, so an empty list leaves
            // the model's value unchanged.
            if (ticket.hangOrderTempUids != null && ticket.hangOrderTempUids.Count > 0)
            {
                printModel.HangOrderUids = ticket.hangOrderTempUids;
            }

            printModel.DateTime = ticket.Datetime;
            printModel.TicketSn = ticket.Sn;
            // An explicit deliveryType wins; otherwise the ticket's DeliveryId is converted for a
            // normal ticket.
            printModel.Delivery = string.IsNullOrEmpty(deliveryType) ? TicketManagerBase.ConvertValueToDeliveryForNormalTicket(ticket.DeliveryId) : deliveryType;
            printModel.Remark = ticket.Remark;

            printModel.WeChatIdentify = wechatIdentify;
            if (flag.HasValue)
            {
                // Without a flag argument, Flag keeps whatever the passed model already held.
                printModel.Flag = flag.Value;
            }
            // Uses the resolved lineUp, which may come from the online order, and falls back to
            // the ticket's own line-up.
            printModel.TabletNumber = string.IsNullOrEmpty(lineUp) ? ticket.LineUp : lineUp;
            if (ticket.TableUId > 0)
            {
                // The new table number is set only when the ticket has a table uid above 0.
                printModel.NewTabletNumber = ticket.TabletNO;
            }
            var customer = ticket.SdkCustomer;
            // A ticket customer counts only with a positive UId; otherwise the online order's
            // customer name and phone are used when an order exists.
            if (customer != null && customer.UId > 0)
            {
                printModel.CustomerName = customer.Name;
                printModel.CustomerTel = customer.Tel;
            }
            else if (socketOrder != null)
            {
                printModel.CustomerName = socketOrder.CustomerName;
                printModel.CustomerTel = socketOrder.CustomerTel;
            }
            // Joins the ticket's sale guiders with ";"; with no list the result is an empty
            // string.
            printModel.GuiderName = string.Join(";", ticket?.saleGuiderList?.Select(o => o.ToString()) ?? new string[0]);
            // An empty guider text or the literal "无" falls back to the guiders on the items.
            if (string.IsNullOrEmpty(printModel.GuiderName) || printModel.GuiderName == "无")
            {
                var tempList = ticketItems?.SelectMany(o => o.saleGuiderList ?? new List<SaleGuider>());
                if (tempList != null && tempList.Any()) {
                    var tempList2 = new List<SaleGuider>();
                    // Removes duplicates by GuiderUid and keeps the first occurrence in item
                    // order. Guiders 1, 2, 1 give the text of 1 and 2 joined as "1;2".
                    foreach (var guider in tempList) {
                        if (!tempList2.Any(o => o.GuiderUid == guider.GuiderUid)) {
                            tempList2.Add(guider);
                        }
                    }

                    printModel.GuiderName = string.Join(";", tempList2.Select(p => p.ToString()));
                }
            }

            // tasks collects per-printer print tasks across all items; itemList collects one model
            // per product item for the summary print.
            var tasks = new List<KicthenTicketPrintTask>();
            var itemList = new List<KictchenTicketPrintItemModel>();
            // name and isCombo carry the combo label for the current item and are reset at the end
            // of each loop pass.
            string name = "";
            bool isCombo = false;

            // Take-away numbers are set before sorting, so the item models below copy the final
            // TakeAwayNum.
            ticketItems = SetTakeAwayNum(ticketItems);

            // When any item has a cart id, the items are ordered by cart and then by group. Pocket
            // info is set on that ordered list, and the loop below then prints cart by cart.
            if (ticketItems != null && ticketItems.Any(o => !string.IsNullOrEmpty(o.CartId)))
            {
                ticketItems = ticketItems.OrderBy(o => o.CartId).ThenBy(o => o.GroupUId).ToList();
                SetPocketInfo(ticketItems);
            }

            ICategoryRepository iCategoryService = ObjectsContainer.GetObject<ICategoryRepository>();
            // Categories are fetched once for all products; null becomes an empty list, so the
            // category name lookups below give null and the order gives 0.
            var categories = iCategoryService.GetCategoriesWithOrderByUids(ticketItems.Where(T => T.SdkProduct != null).Select(T => T.SdkProduct.categoryUId).ToArray()) ?? new List<Category>();

            // 支持 自助点餐的装横菜品匹配装横报表
            var cates = ObjectsContainer.GetObject<ICateRepository>().GetCateByProductUIds(ticketItems?.Select(o => o.ProductUId).ToArray());

            // key is the running Index given to items merged into a take-away ticket. It advances
            // once per item that has printer ids.
            int key = 1;
            foreach (TicketItem item in ticketItems)
            {

                // Only grouped items, whose GroupUId is above 0, can get a combo label, and only
                // when the group is a known combo product or the item carries a package.
                if (item.GroupUId > 0)
                {
                    //添加套餐信息
                    if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.GroupUId) || item.Package != null)
                    {
                        if (!isCombo)
                        {
                            isCombo = true;
                            if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.GroupUId))
                            {
                                var p = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.GroupUId];
                                // With a package quantity of 2 and combo "A", the label is
                                // "2份[套餐：A]"; without a package the quantity part is empty, giving
                                // "[套餐：A]". A null Qty counts as 1.
                                name = string.Format("{0}[套餐：{1}]", item.Package != null ? (AppConvert.TrimZero(AppConvert.ToDecimal(item.Package.Qty ?? 1)) + "份") : "", p.name);
                            }
                            else if (item.Package != null && !string.IsNullOrEmpty(item.Package.Name))
                            {
                                // Used when the group is not a known combo product; this case
                                // needs a package name.
                                name = string.Format("{0}[套餐：{1}]", AppConvert.TrimZero(AppConvert.ToDecimal(item.Package.Qty ?? 1)) + "份", item.Package.Name);
                            }
                        }
                    }
                }
                // Items without a product build no print models. They are still counted in the
                // report total below.
                if (item.SdkProduct != null)
                {
                    var p = item.SdkProduct;
                    // The header model is named "厨房总控", and that name is also copied into each
                    // item model as its device name.
                    printModel.Name = "厨房总控";

                    KictchenTicketPrintItemModel iModel = new KictchenTicketPrintItemModel
                    {
                        PrintFlag = printModel.Flag,
                        Product = p,
                        Quantity = item.Quantity,
                        Price = item.RealPrice,
                        CartName = item.CartName,
                        TakeAwayNum = item.TakeAwayNum
                    };

                    // When the product has no name, the item's own name is printed instead.
                    if (string.IsNullOrEmpty(p?.name))
                    {
                        iModel.ProductName = item.Name;
                    }

                    // The group uid becomes the package uid when it is positive. A package or
                    // take-away package below overrides it.
                    if (string.IsNullOrEmpty(iModel.PackageUid))
                    {
                        if (item.GroupUId > 0)
                            iModel.PackageUid = item.GroupUId.ToString();
                    }
                    iModel.Remark = item.GetTagAndRemark();
                    iModel.PureRemark = item.Remark;
                    iModel.Attributes = item.GetProductAttributeName();

                    iModel.ProductAttributes = item.GetProductAttributes();
                    // Chinese-food clients clear the attribute lists on the item model. The
                    // printer copies below then take the cleared lists.
                    if (PosClientContext.IsChineseFood)
                    {
                        iModel.SetAttributeLists(null, null);
                    }
                    iModel.CategoryId = item.SdkProduct.categoryUId;

                    iModel.CategoryName = categories.FirstOrDefault(T => T.uid == item.SdkProduct.categoryUId)?.name;
                    // Items whose category is not found sort with order 0.
                    iModel.CategoryOrder = categories.FirstOrDefault(T => T.uid == item.SdkProduct.categoryUId)?.categoryOrder ?? 0;

                    iModel.Subtotal = item.TotalAmount;
                    // Original money is list price times quantity plus the attribute original
                    // price. Sell price 20, quantity 2 and attributes 3 give 43.
                    iModel.TotalOriginalMoney = item.SdkProduct.sellPrice * item.Quantity + item.GetProductAttributeOrignalPrice(item.Quantity);
                    iModel.PrintDeviceName = printModel.Name;
                    // KDS uses the order item id when it is non-zero, otherwise the item uid.
                    iModel.KDSUid = item.OrderItemId != 0 ? item.OrderItemId : item.UId;
                    iModel.AuxiliaryUnitQuantity = item.auxiliaryUnitQuantity;
                    iModel.DiscountDetails = item.discountDetails;

                    // The hotpot type is printed only when both the ticket and this item are
                    // marked as hotpot base.
                    if (printModel.IsHotpotBase == true && item.selfServiceOrderExtData?.isHotpotBaseProduct == true)
                    {
                        iModel.HotpotType = item.selfServiceOrderExtData?.hotpotType;
                    }

                    // A ticket package wins. Otherwise a take-away sub-item is matched to a
                    // package line from the order by OrderItemId.
                    if (item.Package != null)
                    {
                        iModel.Package = name;
                        iModel.PackageUid = item.Package?.Uid;
                        iModel.PackageDetail = item.Package;
                    }
                    else if (item.ProductOrderItemTakeawaySubItemId != null)
                    {
                        var socketOrderPackageItem = socketOrderPackageItems?.FirstOrDefault(T => T.Id == item.OrderItemId);
                        if (socketOrderPackageItem != null)
                        {
                            iModel.PackageUid = socketOrderPackageItem.Id.ToString();
                            // A missing package line quantity counts as 1.
                            iModel.TakeawayPackage = new TakeawayPackage { Uid = socketOrderPackageItem.Id, Name = socketOrderPackageItem.ProductName, Qty = (decimal)(socketOrderPackageItem.ProductQuantity ?? 1), Price = socketOrderPackageItem.ProductPrice };
                        }
                    }

                    // The weigh flag matters only for one-item-one-ticket printing.
                    bool IsWeigh = ObjectsContainer.GetObject<IProductRepository>().IsWeighProduct(item.ProductUId);
                    string[] printerIds;
                    // Host printing reads the product-to-printer mapping through the InDB lookup;
                    // other printing uses the plain lookup.
                    if (isHostPrint)
                    {
                        printerIds = ProductPrinterManager.GetPrinterUIdsByProductUIdInDB(p.uId, null);
                    }
                    else
                    {
                        printerIds = ProductPrinterManager.GetPrinterUIdsByProductUId(p.uId, null);
                    }

                    //外卖下单，并且没有找到菜品的默认打印机时，使用渠道的默认生产打印机
                    if (printerIds?.Length is null or 0)
                    {
                        printerIds = GetDefaultWaiMaiPrinterUids(socketOrder);
                    }

                    if (printerIds != null && printerIds.Length > 0)
                    {
                        UserPrinter printer = null;
                        foreach (var printerId in printerIds)
                        {
                            // Empty ids are skipped. Every other id is parsed as a 64-bit printer
                            // uid.
                            if (string.IsNullOrEmpty(printerId))
                            {
                                continue;
                            }

                            if (isHostPrint)
                            {
                                printer = ProductPrinterManager.GetAddressByPrinterUIdInDB(Convert.ToInt64(printerId));
                            }
                            else
                            {
                                printer = ProductPrinterManager.GetAddressByPrinterUId(Convert.ToInt64(printerId));
                            }

                            // Decides whether rule print types are handed to the print model
                            // builder below.
                            var useCallUpPrintType = ShouldUseCallUpPrintType(printModel, iModel, false);


                            var ruleItems = new List<KitchenPrintRuleItem>();

                            // Printers with DeviceType 1, or printers not found, get nothing for
                            // this item.
                            if (printer != null && printer.DeviceType != 1)
                            {
                                // The printer check uses the order type, the area, the product's
                                // own printer setting and whether this is an offline ticket. It
                                // fills ruleItems with the print rules to apply; when it returns
                                // false, nothing goes to that printer.
                                if (AppPrinter.CheckPrinterEnable(printer,
                                                        AppPrinter.GetOrderType(socketOrder),
                                                        areaId.ToString(),
                                                        out ruleItems,
                                                        cates?.FirstOrDefault(o => o.ProductUId == p?.uId)?.printerSetting,
                                                        socketOrder == null, useCallUpPrintType, false))
                                {
                                    // A fresh model for every printer. Each printer gets its own
                                    // device name, and take-away indexes stay separate from the
                                    // shared item model. The cart name prefers the pocket name set
                                    // earlier.
                                    var printerModel = new KictchenTicketPrintItemModel
                                    {
                                        //不要改动成浅拷贝，否则下面会重复影响比较多的属性
                                        Package = iModel.Package,
                                        PackageUid = iModel.PackageUid,
                                        PackageDetail = iModel.PackageDetail,
                                        Price = iModel.Price,
                                        PrintDeviceName = printer.Name,
                                        Product = iModel.Product,
                                        Quantity = iModel.Quantity,
                                        Remark = iModel.Remark,
                                        PureRemark = iModel.PureRemark,
                                        Subtotal = iModel.Subtotal,
                                        TotalOriginalMoney = iModel.TotalOriginalMoney,
                                        Attributes = iModel.Attributes,
                                        ProductAttributes = iModel.ProductAttributes,
                                        AttributeList = iModel.AttributeList,
                                        AttributeHasPriceList = iModel.AttributeHasPriceList,
                                        CategoryId = iModel.CategoryId,
                                        CategoryName = iModel.CategoryName,
                                        CategoryOrder = iModel.CategoryOrder,
                                        CartName = item.PocketDetail?.PocketName ?? item.CartName,
                                        TakeAwayNum = item.TakeAwayNum,
                                        KDSUid = iModel.KDSUid, //kds编号直接用订单明细uid
                                        PrintFlag = iModel.PrintFlag,
                                        HotpotType = iModel.HotpotType,
                                        TakeawayPackage = iModel.TakeawayPackage,
                                        AuxiliaryUnitQuantity = iModel.AuxiliaryUnitQuantity,
                                        DiscountDetails = iModel.DiscountDetails,
                                        ProductName = iModel.ProductName
                                    };

                                    // Each rule adds its own print type and number of copies for
                                    // this printer.
                                    foreach (var ruleItem in ruleItems)
                                    {
                                        var printType = ruleItem.PrintType;

                                        // The rule's print type reaches the print model builder
                                        // only in call-up mode; otherwise null is passed.
                                        var printTypeForCreateDataModel = useCallUpPrintType ? (int?)printType : null;
                                        // The effective copy count may differ from the rule's
                                        // PrintQuantity. Each copy index l selects its own task,
                                        // so copies print as separate jobs.
                                        var loopNum = GetEffectivePrintQuantity(printModel, printerModel, ruleItem.PrintQuantity);
                                        for (int l = 0; l < loopNum; l++)
                                        {
                                            var kictchenTicketPrintModels = new List<KictchenTicketPrintModel>();
                                            // Take-away tickets merge all items for one printer
                                            // and copy into a single model. Items of quantity 2
                                            // and 3 give one model with TotalQuantity 5 and two
                                            // item lines.
                                            if (printType == (int)WaiMaiPreCheckoutPrintType.WaiMai)
                                            {
                                                //任务合并并构件打印数据
                                                printerModel.Index = key;
                                                // The task is found or created by printer and copy
                                                // index, so items for the same printer and copy
                                                // share one task.
                                                var task = GetOrCreatePrintTask(printer, tasks, l);

                                                // The first item creates the model with the header
                                                // data; later items are appended to model 0 and add
                                                // their quantity.
                                                if (task.KictchenTicketPrintModels == null || task.KictchenTicketPrintModels.Count == 0)
                                                {
                                                    var ticketModel = BuildPrintModel(printModel, printer, printTypeForCreateDataModel);
                                                    ticketModel.TotalQuantity = printerModel.Quantity;
                                                    ticketModel.Items = new List<KictchenTicketPrintItemModel> { printerModel };
                                                    task.KictchenTicketPrintModels.Add(ticketModel);
                                                }
                                                else
                                                {
                                                    task.KictchenTicketPrintModels[0].TotalQuantity += printerModel.Quantity;
                                                    task.KictchenTicketPrintModels[0].Items.Add(printerModel);
                                                }
                                            }
                                            else if (printType == (int)WaiMaiPreCheckoutPrintType.OneItemOneTicket)
                                            {//一菜一票
                                                // One ticket per dish. The quantity from the item
                                                // model and the weigh flag decide how the dish is
                                                // split into tickets.
                                                OnePrintKictchenTicketPrintModel(printerModel, printModel, printer, kictchenTicketPrintModels, null, iModel.Quantity, tasks, IsWeigh, printTypeForCreateDataModel, l);
                                            }
                                            else if (printType == (int)WaiMaiPreCheckoutPrintType.CategoryTicket)
                                            {//一部类一票
                                                // Items are grouped into one ticket per category on
                                                // this printer and copy.
                                                AddCategoryPrintTask(printerModel, printModel, printer, tasks, printTypeForCreateDataModel, l);
                                            }
                                            else
                                            {
                                                //一单一票
                                                var task = GetOrCreatePrintTask(printer, tasks, l);
                                                var ticketModel = BuildPrintModel(printModel, printer, printTypeForCreateDataModel);
                                                task.KictchenTicketPrintModels.Add(ticketModel);

                                                // For Chinese and Chinese-Western clients, an item
                                                // with attributes has its lines filled by
                                                // SetOneIngredientMultiDishItem. continue then skips
                                                // the single-item list assignment for this copy.
                                                if (PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.CHINESE_WESTERN)
                                                {
                                                    if (printerModel.ProductAttributes?.Any()==true)
                                                    {
                                                        SetOneIngredientMultiDishItem(printerModel, ticketModel, task.KictchenTicketPrintModels);
                                                        continue;
                                                    }
                                                }
                                                ticketModel.Items = new List<KictchenTicketPrintItemModel> { printerModel };
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        // Advances only for items that had printer ids, whether or not any printer
                        // accepted them.
                        key++;
                    }
                    // Every product item goes into the summary list, even one that no kitchen
                    // printer accepted.
                    itemList.Add(iModel);
                }
                // Resetting here keeps one item's combo label from leaking into the next item.
                isCombo = false;
                name = "";
            }
            bool useShipTemp = shipTemp != null;
            // The summary model receives all product items after SetPackageItem has processed
            // them.
            printModel.Items = SetPackageItem(itemList);

            //统计厨房总控各自打印的菜品数
            if (PosClientContext.IsChineseFood)
            {
                // Reports the total item count, including items without a product, and the number
                // of print models per printer task.
                var obj = new
                {
                    sum = ticketItems.Count(),
                    detail = tasks.Select(k => new
                    {
                        id = k.DeviceUid,
                        num = k.KictchenTicketPrintModels.Count()
                    }).ToList()
                };
                // The report key depends on whether this is host printing.
                DataReportServicesFactory.DataReportService.ReportValue(
                    isHostPrint ? DataReportKey.AMR_KitchenTicket_PrintItem_OpenTable : DataReportKey.AMR_KitchenTicket_PrintItem_UnOpenTable,
                    JsonHelper.ToJson(obj, null));
            }

            // Tasks are sent here only when kitchen printing does not use the ticket print device.
            // The summary print below runs in either case.
            if (!IsKitchenPrintUseTicketPrintDevice)
            {
                var service = PrintServiceFactory.Create();
                foreach (var task in tasks)
                {
                    // Items are sorted per task before each model is prepared. Take-away models
                    // are sorted again below.
                    SortItemForTask(task);

                    foreach (var model in task.KictchenTicketPrintModels)
                    {
                        // Each model is bound to its task's device before it is queued.
                        model.DeviceId = task.DeviceUid;

                        if (model.PrintType != null)
                        {

                            if (model.PrintType == (int)WaiMaiPreCheckoutPrintType.WaiMai)
                            {
                                SortItem(model);
                            }
                        }
                        // Package grouping is applied per model and takes its print type into
                        // account.
                        model.Items = SetPackageItem(model.Items, model.PrintType);
                        object dataModel = model;
                        PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ITextTemplatePrintDataProvider dataReader = null;

                        // The new template check uses the REMOTE printer type for Receipt mode and
                        // DIRECT otherwise, together with the paper size.
                        if (TagKitchenTicketDataReader.HasNewTemplate(model.PrintMode == PrintModeEnum.Receipt ? PrintPrinterType.REMOTE : PrintPrinterType.DIRECT, model.PrintSize))
                        {
                            // The ship template is printed only for take-away models that carry
                            // one; the data passed becomes the ShipTemp instead of the model.
                            if (useShipTemp && model.PrintType != null && model.PrintType == (int)WaiMaiPreCheckoutPrintType.WaiMai && model.ShipTemp != null)
                            {
                                dataReader = new ShipTicketDataReader();
                                dataModel = model.ShipTemp;
                            }
                            else
                            {
                                var isNotPrintItems = printModel.IsNotPrintItems;
                                // Flag 8 hides the item lines unless IsChangeTablePrintDetail
                                // accepts that flag.
                                if (!IsChangeTablePrintDetail(model.Flag) && model.Flag == 8)
                                {
                                    isNotPrintItems = true;
                                }

                                // Receipt mode sets the new template reader to driver printing.
                                dataReader = new TagKitchenTicketDataReader(model.PrintSize, isNotPrintItems, printModel.IsPrintOnlyCategory) { UseDrivePrint = model.PrintMode == PrintModeEnum.Receipt };
                            }
                        }
                        else
                        {
                            // Without a new template, the older reader is used. It also hides
                            // items and uses the ship template for take-away models.
                            dataReader = new KitchenTicketDataReader
                            {
                                IsNotPrintItems = printModel.IsNotPrintItems,
                                IsUseShipTemp = useShipTemp && model.PrintType != null && model.PrintType == (int)WaiMaiPreCheckoutPrintType.WaiMai,
                                Flag = model.Flag
                            };
                        }

                        // A caller's failure callback is used together with its success callback.
                        // Without one, both default callbacks are used.
                        if (callback != null)
                        {
                            service.AddPrintTask(model.IsKitchenPrintUseTicketPrintDevice ? PrintAction.TicketPrint : KitchenTicketPrintAction, dataModel, dataReader, callback, succCallback);
                        }
                        else
                        {
                            service.AddPrintTask(
                                model.IsKitchenPrintUseTicketPrintDevice ? PrintAction.TicketPrint : KitchenTicketPrintAction,
                                dataModel,
                                dataReader,
                                PrintFailedCallBack,
                                PrintSuccessCallBack
                            );
                        }
                    }
                }
            }

            // The summary ticket is printed only when product items exist and the total printer is
            // enabled for this order type.
            if (printModel.Items != null && printModel.Items.Count > 0 && AppPrinter.CheckTotalPrinterEnable(AppPrinter.GetOrderType(socketOrder), socketOrder == null))
            {
                KitchenTicketNewTotalPrinter(printModel, useShipTemp, callback, succCallback, null);
            }
        }
    }
}
