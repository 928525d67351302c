/*
 * Turns a set of hang-order items into kitchen print jobs: one set of jobs per printer assigned to
 * each product, plus one summary ticket for the whole order. AddToKitchenPrint prepares the shared
 * lookups once: KDS product uids, the web order, categories and per-product printer settings. It
 * then builds a print item per product and sends a copy to every enabled printer rule, collecting
 * the results in a task list. After the loop it queues those tasks with the print service and
 * hands the summary model to KitchenTicketNewTotalPrinter. That method picks the output channel
 * from system settings, numbers the lines and either queues the ticket or adds it to a host task
 * list. AddToHostKitchenPrint clears the print-setting cache and then delegates to another
 * AddToKitchenPrint overload.
 */
using PosTouch.DAL;
using PosTouch.Printer;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PosTouch.P
{
    partial class KitchenTicketController
    {
        #region 厨打打印数据初始化
        public void AddToKitchenPrint(
            KictchenTicketPrintModel printModel,
            IEnumerable<HangOrderItem> orderItems)
        {
            // The items are copied into a list once, so the several passes below do not enumerate
            // the source again; a null input becomes an empty list.
            List<HangOrderItem> itemList = (orderItems != null ? orderItems.ToList() : null);
            if (itemList == null)
            {
                itemList = new List<HangOrderItem>();
            }
            orderItems = itemList;
            // Stores the KDS product uids for every item's ProductUId on the summary model before
            // any printing decisions are made.
            printModel.KdsProcessProductUids = QueryKdsProcessProductUids(orderItems.Select(item => item.ProductUId));
            var taskList = new List<KicthenTicketPrintTask>();
            var printItems = new List<KictchenTicketPrintItemModel>();
            var isCombogroup = false;
            SocketOrder socketOrder = null;
            // A socket order is only looked up for web orders; later, a null socketOrder is passed
            // to the printer checks as "socketOrder == null" and to GetOrderType.
            if (!string.IsNullOrEmpty(printModel.WebOrderNo))
            {
                socketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(printModel.WebOrderNo);
                printModel.SocketOrder = socketOrder;
            }
            printModel.PrintSize = TagKitchenTicketDataReader.GetSummaryPrinterSize();

            var categoryResp = ObjectsContainer.GetObject<ICategoryRepository>();
            // Categories are fetched only for items that have a BelongProduct; the empty-list
            // fallback keeps the CategoryName and CategoryOrder lookups below from running on
            // null.
            var categories = categoryResp.GetCategoriesWithOrderByUids(orderItems.Where(T => T.BelongProduct != null).Select(T => T.BelongProduct.categoryUId).ToArray()) ?? new List<Category>();
            // Per-product printer settings, matched by ProductUId when each printer is checked.
            var cates = ObjectsContainer.GetObject<ICateRepository>().GetCateByProductUIds(orderItems?.Select(o => o.ProductUId).ToArray());
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            int i = 1;
            if (orderItems != null && orderItems.Any())
            {
                // Collects the distinct hang-order uids in first-seen order, e.g. items from hang
                // orders 5, 5, 7 give [5, 7].
                var hangOrderIds = new List<long>();
                foreach (var orderItem in orderItems)
                {
                    if (!hangOrderIds.Contains(orderItem.HangOrderUId))
                    {
                        hangOrderIds.Add(orderItem.HangOrderUId);
                    }
                }
                printModel.HangOrderUids = hangOrderIds;
                // A guider name that is empty or "无" is replaced by the guiders found on the
                // items, deduplicated by GuiderUid and joined with ";". For example, guiders A(1),
                // B(2), A(1) give "A;B".
                if (string.IsNullOrEmpty(printModel.GuiderName) || printModel.GuiderName == "无")
                {
                    var gs = orderItems?.SelectMany(o => o.GuiderList ?? new List<SaleGuider>());
                    if (gs != null && gs.Any())
                    {
                        List<SaleGuider> guider = new List<SaleGuider>();
                        foreach (var g in gs)
                        {
                            if (!guider.Any(o => o.GuiderUid == g.GuiderUid))
                            {
                                guider.Add(g);
                            }
                        }
                        printModel.GuiderName = string.Join(";", guider.Select(p => p.ToString()));
                    }
                }
                foreach (var item in orderItems)
                {
                    // The weighing flag is only used by the all-dishes-per-sheet task builder
                    // below.
                    var isWeight = productRepository.IsWeighProduct(item.ProductUId);
                    // Fallback that only runs while GuiderName is still empty. The first item with
                    // a non-empty guider list supplies the name, and later items leave it alone.
                    if (string.IsNullOrEmpty(printModel.GuiderName) && item.GuiderList != null && item.GuiderList.Count > 0)
                    {
                        printModel.GuiderName = string.Join(";", item.GuiderList.Select(o => o.ToString()).ToArray());
                    }
                    var comboProd = string.Empty;
                    TicketItemPackage packageDetail = null;
                    // Builds the combo label for items that belong to a group currently held in
                    // GlobalProperty.CURRENTCOMBOGROPRODUCT. Items that are not in such a group
                    // but carry a StandardPackage get the standard package label instead.
                    if (item.GroupUId > 0 && GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.GroupUId) && !isCombogroup)
                    {
                        var currentCombogroup = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.GroupUId];
                        if (!string.IsNullOrEmpty(item.Package))
                        {
                            // The package JSON is parsed so its quantity and uid can be carried
                            // into the print item.
                            packageDetail = JsonHelper.ToObject<TicketItemPackage>(item.Package);
                            if (packageDetail != null && packageDetail.PromotionComboGroupUId > 0)
                            {
                                // A promotion combo label starts with its portion count: Qty 2.00
                                // is trimmed to "2", giving "2份[套餐：name]", and a null Qty counts
                                // as 1.
                                comboProd = string.Format("{0}[套餐：{1}]", item.Package != null ? AppConvert.TrimZero(AppConvert.ToDecimal(packageDetail.Qty ?? 1)) + "份" : "", currentCombogroup.name);
                            }
                            else // 组合商品
                            {
                                comboProd = string.Format("[套餐：{0}]", currentCombogroup.name);
                            }
                        }
                        else
                        {
                            comboProd = string.Format("[套餐：{0}]", currentCombogroup.name);
                        }
                        isCombogroup = true;
                    }
                    else if (item.StandardPackage != null)
                    {
                        // The standard package label uses its Qty and Name, e.g. Qty 3 and name
                        // "Set B" give "3份[套餐：Set B]".
                        comboProd = string.Format("{0}[套餐：{1}]", item.StandardPackage.Qty + "份", item.StandardPackage.Name);
                    }
                    // Items without a BelongProduct produce no print item and no print tasks.
                    if (item.BelongProduct != null)
                    {
                        var product = item.BelongProduct;
                        // The summary model gets this fixed device name, which is also copied into
                        // each summary item's PrintDeviceName.
                        printModel.Name = "厨房总控";
                        // Subtotal uses the current price. TotalOriginalMoney uses the product's
                        // sell price plus the attributes' original price, e.g. sellPrice 10,
                        // quantity 2 and 3 in attribute prices give 23.
                        var printItem = new KictchenTicketPrintItemModel
                        {
                            PrintFlag = printModel.Flag,
                            Product = product,
                            Quantity = item.Quantity,
                            Price = item.CurrPrice,
                            Package = comboProd,
                            PackageUid = packageDetail?.Uid,
                            PackageDetail = packageDetail,
                            Attributes = item.GetProductAttributeName(),
                            ProductAttributes = item.GetProductAttributes(),
                            Remark = item.GetTagAndRemark(),
                            PureRemark = item.Remarks,
                            CategoryId = item.BelongProduct.categoryUId,
                            CategoryName = categories.FirstOrDefault(T => T.uid == item.BelongProduct.categoryUId)?.name,
                            CategoryOrder = categories.FirstOrDefault(T => T.uid == item.BelongProduct.categoryUId)?.categoryOrder ?? 0,
                            Subtotal = item.CurrPrice * item.Quantity,
                            TotalOriginalMoney = item.BelongProduct.sellPrice * item.Quantity + item.GetProductAttributeOrignalPrice(item.Quantity),
                            PrintDeviceName = printModel.Name,
                            HistoryQuantity = item.HistoryQuantity,
                            KDSUid = item.UId,
                        };

                        // In Chinese-food mode the attribute lists are set with nulls before the
                        // per-printer copies read AttributeList and AttributeHasPriceList.
                        if (PosClientContext.IsChineseFood)
                        {
                            printItem.SetAttributeLists(null, null);
                        }
                        // A standard package overrides the uid from the package JSON with its
                        // group batch uid, as text.
                        if (item.StandardPackage != null)
                        {
                            printItem.PackageUid = item.StandardPackage.GroupBatchUId.ToString();
                            printItem.StandardPackage = item.StandardPackage;
                        }
                        // Printer uids come as strings; empty entries are skipped, and a
                        // non-numeric one makes Convert.ToInt64 throw.
                        var printerIds = ProductPrinterManager.GetPrinterUIdsByProductUId(product.uId, null);
                        if (printerIds != null && printerIds.Length > 0)
                        {
                            UserPrinter printer = null;
                            foreach (var printerId in printerIds)
                            {
                                if (string.IsNullOrEmpty(printerId))
                                    continue;

                                printer = ProductPrinterManager.GetAddressByPrinterUId(Convert.ToInt64(printerId));
                                List<KitchenPrintRuleItem> prints = null;
                                // Whether call-up print mode applies is decided per printer pass;
                                // when it does, the rule's print type is forwarded to the task
                                // builders.
                                var isUseCallUp = ShouldUseCallUpPrintType(printModel, printItem, false);
                                // A printer is used only if its address resolves, it is not a TFP1
                                // device and CheckPrinterEnable accepts it. A successful check
                                // also returns the matching print rules in prints.
                                if (printer != null && printer.DeviceType != (int)PrintPrinterType.TFP1 && AppPrinter.CheckPrinterEnable(printer, AppPrinter.GetOrderType(socketOrder), printModel.AreaUid, out prints, cates?.FirstOrDefault(o => o.ProductUId == product?.uId)?.printerSetting, socketOrder == null, isUseCallUp, false))
                                {
                                    // Each enabled printer gets its own copy, so PrintDeviceName
                                    // and Index differ per printer. Fields not listed here, such
                                    // as PrintFlag and StandardPackage, keep their defaults on the
                                    // copy.
                                    var printItemToUse = new KictchenTicketPrintItemModel
                                    {
                                        Package = printItem.Package,
                                        PackageUid = printItem.PackageUid,
                                        PackageDetail = printItem.PackageDetail,
                                        Price = printItem.Price,
                                        PrintDeviceName = printer.Name,
                                        Product = printItem.Product,
                                        Quantity = printItem.Quantity,
                                        HistoryQuantity = printItem.HistoryQuantity,
                                        Remark = printItem.Remark,
                                        PureRemark = printItem.PureRemark,
                                        Subtotal = printItem.Subtotal,
                                        TotalOriginalMoney = printItem.TotalOriginalMoney,
                                        Attributes = printItem.Attributes,
                                        ProductAttributes = printItem.ProductAttributes,
                                        AttributeList = printItem.AttributeList,
                                        AttributeHasPriceList = printItem.AttributeHasPriceList,
                                        CategoryId = printItem.CategoryId,
                                        CategoryName = printItem.CategoryName,
                                        CategoryOrder = printItem.CategoryOrder,
                                        KDSUid = printItem.KDSUid,
                                    };
                                    foreach (var rule in prints)
                                    {
                                        var printTy = rule.PrintType;
                                        int? printType = isUseCallUp ? printTy : (int?)null;
                                        // A rule can ask for several copies. z is the copy number,
                                        // and the task builders receive it together with the
                                        // optional print type.
                                        var count = GetEffectivePrintQuantity(printModel, printItemToUse, rule.PrintQuantity);
                                        for (int z = 0; z < count; z++)
                                        {
                                            // The rule's print type chooses the builder: one dish
                                            // per sheet, all dishes on one sheet, one sheet per
                                            // category, or otherwise the per-item task.
                                            if (printTy == (int)RuleDishes.OneDishesPerSheetPerDining)
                                            {
                                                // i is the 1-based position of the item among the
                                                // items that had printer uids; only the
                                                // one-dish-per-sheet path sets it.
                                                printItemToUse.Index = i;
                                                AddSinglePrintTask(printItemToUse, printModel, printer, taskList, printType, z);
                                                continue;
                                            }

                                            if (printTy == (int)RuleDishes.AllDishesPerSheet)//一桌多单
                                            {
                                                OnePrintKictchenTicketPrintModel(printItemToUse, printModel, printer, null, null, null, taskList, isWeight, printType, z);
                                                continue;
                                            }
                                            if (printTy == (int)RuleDishes.CategoryPerSheet)//按商品种类分单
                                            {
                                                AddCategoryPrintTask(printItemToUse, printModel, printer, taskList, printType, z);
                                                continue;
                                            }
                                            AddItemPrintTask(printItemToUse, printModel, printer, taskList, printType, z);
                                        }
                                    }
                                }
                            }
                            // The summary ticket only includes items whose product has at least
                            // one printer uid, whether or not any printer was enabled.
                            printItems.Add(printItem);
                            i++;
                        }
                    }
                    isCombogroup = false;
                }
            }
            // The summary items pass through SetPackageItem before the summary ticket is printed.
            printModel.Items = SetPackageItem(printItems);
            if (PosClientContext.IsChineseFood)
            {
                // Reports the item count together with one (DeviceUid, model count) pair per task,
                // serialized as JSON.
                var printCountReport = Tuple.Create(orderItems.Count(),
                                    taskList.Select(k => new Tuple<long, int>(k.DeviceUid, k.KictchenTicketPrintModels.Count())).ToList()
                                    );
                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.TagPrintCountPerDevice, JsonHelper.ToJson(printCountReport));
            }
            #region 厨打打印
            // When kitchen printing goes through the ticket print device, the per-printer tasks
            // built above are not queued here.
            if (!IsKitchenPrintUseTicketPrintDevice)
            {
                var printService = PrintServiceFactory.Create();
                foreach (var item in taskList)
                {
                    SortItemForTask(item);
                    foreach (var model in item.KictchenTicketPrintModels)
                    {
                        // Each model carries the device uid of its task so the print service can
                        // route it.
                        model.DeviceId = item.DeviceUid;
                        if (model.PrintType.HasValue && model.PrintType == (int)RuleDishes.OneDishesPerSheetPerDining)
                        {
                            // Only one-dish-per-sheet models are sorted again, with the category
                            // flag false.
                            SortItem(model, false);
                        }
                        model.Items = SetPackageItem(model.Items, model.PrintType);
                        ITextTemplatePrintDataProvider dataProvider;
                        // Drive-print models are checked for a TFP1 template and all others for a
                        // Normal one, at the model's print size; if no new template exists, the
                        // older KitchenTicketDataReader is used.
                        if (TagKitchenTicketDataReader.HasNewTemplate(model.PrintMode == PrintModeEnum.DrivePrint ? PrintPrinterType.TFP1 : PrintPrinterType.Normal, model.PrintSize))
                        {
                            bool isNotPrintItems = printModel.IsNotPrintItems;
                            // Flag 8 hides the item lines unless IsChangeTablePrintDetail allows
                            // details for that flag.
                            if (!IsChangeTablePrintDetail(model.Flag) && model.Flag == 8)
                            {
                                isNotPrintItems = true;
                            }
                            dataProvider = new TagKitchenTicketDataReader(model.PrintSize, isNotPrintItems, printModel.IsPrintOnlyCategory) { UseDrivePrint = model.PrintMode == PrintModeEnum.DrivePrint };

                        }
                        else
                        {
                            dataProvider = new KitchenTicketDataReader() { Flag = model.Flag, IsNotPrintItems = printModel.IsNotPrintItems };
                        }
                        // Models marked for the ticket print device use the tag action, while all
                        // others use the kitchen ticket action.
                        printService.AddPrintTask(model.IsKitchenPrintUseTicketPrintDevice ? PrintAction.PrintTag : KitchenTicketPrintAction, model, dataProvider, PrintFailedCallBack, PrintSuccessCallBack);
                    }
                }
            }
            #endregion
            // The summary ticket is printed only when it has items and the total printer is
            // enabled for this order type.
            if (printModel.Items != null && printModel.Items.Count > 0 && AppPrinter.CheckTotalPrinterEnable(AppPrinter.GetOrderType(socketOrder), socketOrder == null))
            {
                KitchenTicketNewTotalPrinter(printModel);
            }
        }
        /// <summary>
        /// Sets the output channel on the summary model, orders and numbers its lines, and picks a
        /// data reader. It then queues the ticket, or adds it to hostPrintTasks when that list is
        /// given.
        /// </summary>
        private void KitchenTicketNewTotalPrinter(KictchenTicketPrintModel printModel, bool isUseShipTemp = false, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null, List<HostKitchenPrintTask> hostPrintTasks = null)
        {
            // A host list means the ticket is collected for the caller instead of being printed
            // here.
            var isHost = hostPrintTasks != null;
            #region 打印物理地址
            var systemSettingResp = ObjectsContainer.GetObject<ISystemSettingRepository>();
            string address = systemSettingResp.GetValue(SystemSettingKey.PrintKitTicketFilePath);
            string drivePrintName = systemSettingResp.GetValue(SystemSettingKey.DrivePrintName);
            string cloudPrinterJson = systemSettingResp.GetValue(SystemSettingKey.SelectCloutPrintJson);
            // A missing print-mode setting defaults to "0" before being converted to
            // PrintModeEnum.
            var printMode = Convert.ToInt32(systemSettingResp.GetValue(SystemSettingKey.PrintModeEnum, "0")).Prase<PrintModeEnum>();
            // The address, cloud printer and drive name are applied only when the matching setting
            // has a value. The physical-address and drive modes also require that kitchen printing
            // does not use the ticket print device; otherwise PrintMode is left unchanged.
            if (printMode == PrintModeEnum.PhysicalAddressPrint)
            {
                //物理地址不为空，设置是厨打打印模式为物理地址打印
                if (!string.IsNullOrEmpty(address) && !IsKitchenPrintUseTicketPrintDevice)
                {
                    printModel.PrintAddress = address;
                    printModel.PrintMode = PrintModeEnum.PhysicalAddressPrint;
                }
            }
            else if (printMode == PrintModeEnum.CloudPrint)
            {
                if (!string.IsNullOrEmpty(cloudPrinterJson))
                {
                    // The cloud printer's name and SN come from the stored JSON; if the JSON does
                    // not parse, cloud mode is not set.
                    var cloudPrint = JsonHelper.ToObject<CloudPrint>(cloudPrinterJson);
                    if (cloudPrint != null)
                    {
                        printModel.PrintMode = PrintModeEnum.CloudPrint;
                        printModel.CloudPrinterName = cloudPrint.Name;
                        printModel.CloudPrinterSn = cloudPrint.SN;
                    }
                }
            }
            else if (printMode == PrintModeEnum.DrivePrint)
            {
                //物磁盘打印不为空，设置是厨打打印模式为磁盘打印
                if (!string.IsNullOrEmpty(drivePrintName) && !IsKitchenPrintUseTicketPrintDevice)
                {
                    printModel.DrivePrintName = drivePrintName;
                    printModel.PrintMode = PrintModeEnum.DrivePrint;
                }
            }
            #endregion
            // Sorting by category happens before numbering, so the indexes follow the printed
            // order.
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.IsPrintKitchenSortByCategory, "1"))
            {
                SortItem(printModel, true);
            }
            // Lines are renumbered from 1, replacing any Index values set earlier.
            int realIndex = 1;
            foreach (var item in printModel.Items)
            {
                item.Index = realIndex++;
            }
            ITextTemplatePrintDataProvider dataProvider;
            if (TagKitchenTicketDataReader.HasNewTemplate(printModel.PrintMode == PrintModeEnum.DrivePrint ? PrintPrinterType.TFP1 : PrintPrinterType.Normal, printModel.PrintSize))
            {
                // The ship reader is used only when the ship template is both requested and
                // present on the model.
                if (isUseShipTemp && printModel.ShipTemp != null)
                {
                    dataProvider = new ShipTicketDataReader();
                }
                else
                {
                    bool isNotPrintItems = printModel.IsNotPrintItems;
                    // Same rule as for the per-printer models: flag 8 hides item lines unless
                    // change-table details are allowed.
                    if (!IsChangeTablePrintDetail(printModel.Flag) && printModel.Flag == 8)
                    {
                        isNotPrintItems = true;
                    }
                    dataProvider = new TagKitchenTicketDataReader(printModel.PrintSize, isNotPrintItems, printModel.IsPrintOnlyCategory) { UseDrivePrint = printModel.PrintMode == PrintModeEnum.DrivePrint };
                }

            }
            else
            {
                dataProvider = new KitchenTicketDataReader() { IsNotPrintItems = printModel.IsNotPrintItems, IsUseShipTemp = isUseShipTemp, Flag = printModel.Flag };
            }
            // In host mode the task is added with 0 as its second argument, and the method returns
            // before any print service is created.
            if (isHost)
            {
                AddHostKitchenPrintTask(hostPrintTasks, 0, KitchenTicketPrintAction, printModel, dataProvider);
                return;
            }
            var printService = PrintServiceFactory.Create();
            // Callers can supply their own failure and success callbacks; otherwise the
            // controller's own callbacks are used.
            if (callback != null)
            {
                printService.AddPrintTask(KitchenTicketPrintAction, printModel, dataProvider, callback, succCallback);
            }
            else
            {
                printService.AddPrintTask(KitchenTicketPrintAction, printModel, dataProvider, PrintFailedCallBack, PrintSuccessCallBack);
            }
        }

        /// <summary>
        /// Entry point for host kitchen printing that takes ticket items instead of hang-order
        /// items.
        /// </summary>
        public void AddToHostKitchenPrint(KictchenTicketPrintModel printModel, Ticket ticket, IEnumerable<TicketItem> ticketItems, string wechatIdentify = null, int? flag = null,
            string lineUp = "", string deliveryType = "", ShipTemp shipTemp = null, SocketOrder socketOrder = null,
            Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            // The print-setting cache is cleared before the shared overload runs. That overload
            // receives the given printModel and callbacks, with true as its last argument.
            ClearPrintSettingCache();
            AddToKitchenPrint(ticket, ticketItems, wechatIdentify, flag, lineUp, deliveryType, shipTemp, socketOrder, callback, succCallback, printModel, true);
        }
        #endregion
    }
}
