/*
 * Turns a set of ticket items into kitchen print jobs: for each item it builds one summary line.
 * Then, for each printer assigned to the product and each rule that printer accepts, it queues
 * single, combined, category or per-item tasks, repeated by the rule's copy count. The queued
 * tasks are then sorted and given a data reader that matches the available template. They are
 * either handed to a print service or, when the caller passes a host task list, appended to that
 * list for the caller to dispatch. The shared print model is changed along the way (name, guider,
 * hang order ids, flag, items) and finally drives a summary print to the total printer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

using PeltaLin.Infrastructure;
using PosTouch;
using PosCheckout;
using PeltaLin.Domain;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Persistence;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PosTouch.DAL;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using PosTouch.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch.P
{
    partial class KitchenTicketController
    {
        private void AddToKitchenPrint(KictchenTicketPrintModel printModel, IEnumerable<V_TicketItem> vTicketItems, List<HostKitchenPrintTask> hostPrintTasks)
        {
            // Copies the input into a list so every later pass sees one fixed snapshot; null input
            // becomes an empty list, so the rest of the method never deals with a null item
            // collection.
            List<V_TicketItem> list1 = vTicketItems != null ? vTicketItems.ToList<V_TicketItem>() : null;
            if (list1 == null)
                list1 = new List<V_TicketItem>();
            vTicketItems = list1;
            // Set from the product ids of every item, before any filtering by product or printer.
            printModel.KdsProcessProductUids = this.QueryKdsProcessProductUids(vTicketItems.Select<V_TicketItem, long>(item => item.ProductUId));
            // Host mode: when the caller passes a task list, nothing is sent to a print service
            // here; tasks are appended to that list instead, and printers are resolved from a list
            // loaded once.
            bool flag = hostPrintTasks != null;
            // Holds the package label of the current item; it is reset to empty at the end of
            // every loop pass.
            string str3 = "";
            // The settings repository is read again for every copy to check the change-table,
            // cancel and rush detail toggles.
            ISystemSettingRepository objectWithoutCheck1 = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            List<KicthenTicketPrintTask> list2 = new List<KicthenTicketPrintTask>();
            List<KictchenTicketPrintItemModel> list3 = new List<KictchenTicketPrintItemModel>();
            // Loaded only in host mode; GetKitchenUserPrinter searches this list when it is
            // non-null and asks the printer manager when it is null.
            List<UserPrinter> list4 = flag ? this.GetAllUserPrinters() : null;
            SocketOrder socketOrder = null;
            // For web orders the socket order also sets the order type used in printer checks, and
            // whether it is null is passed to CheckPrinterEnable and CheckTotalPrinterEnable.
            if (!string.IsNullOrEmpty(printModel.WebOrderNo))
            {
                socketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(printModel.WebOrderNo);
                printModel.SocketOrder = socketOrder;
            }
            printModel.PrintSize = TagKitchenTicketDataReader.GetSummaryPrinterSize();
            ICategoryRepository objectWithoutCheck2 = ObjectsContainer.GetObject<ICategoryRepository>(false);
            // Items without BelongProduct contribute no category id; they also get no print line
            // later.
            IEnumerable<long> source = vTicketItems.Where<V_TicketItem>(T => T.BelongProduct != null).Select<V_TicketItem, long>(T => T.BelongProduct.categoryUId);
            long[] array1;
            if (source == null)
                array1 = null;
            else
                array1 = source.ToArray<long>();
            // A null result becomes an empty list, so the per-item category lookups yield a null
            // name and order 0.
            IEnumerable<Category> list5 = objectWithoutCheck2.GetCategoriesWithOrderByUids(array1) ?? new List<Category>();
            IEnumerable<Cate> cates = ObjectsContainer.GetObject<ICateRepository>(false).GetCateByProductUIds(vTicketItems != null ? vTicketItems.Select<V_TicketItem, long>(o => o.ProductUId).ToArray<long>() : null);
            // Cleared at the end of every loop pass, together with str3.
            bool flag1 = false;
            // 1-based running index of items that have at least one assigned printer uid; it
            // numbers single-item tickets and only advances for those items.
            int num1 = 1;
            // True when every item is cancelled, which includes an empty list; it later turns flag
            // 3 into flag 11.
            bool flag2 = !vTicketItems.Any<V_TicketItem>(T => T.DishesStatus != DishesStatus.已取消);
            // Flag 13 prints take each item's flag from its dish status, and the copy count and
            // single/category routing take this into account.
            bool flag3 = printModel.Flag == 13;
            if (vTicketItems != null && vTicketItems.Any<V_TicketItem>())
            {
                // Collects distinct positive hang order uids in first-seen order; if there are
                // none, a non-zero KDSUid on the model becomes the only entry, otherwise the list
                // stays empty.
                List<long> longList = new List<long>();
                foreach (V_TicketItem vTicketItem in vTicketItems)
                {
                    if (vTicketItem.BelongHangOrderUId > 0L && !longList.Contains(vTicketItem.BelongHangOrderUId))
                        longList.Add(vTicketItem.BelongHangOrderUId);
                }
                if (longList.Count == 0)
                {
                    long? kdsUid = printModel.KDSUid;
                    if (kdsUid.HasValue)
                    {
                        if (kdsUid.Value != 0L)
                            longList.Add(kdsUid.Value);
                    }
                }
                printModel.HangOrderUids = longList;
                // When no guider name is set, or it is 无, builds one from all items' guiders,
                // keeping the first entry per GuiderUid and joining with semicolons, e.g. guiders
                // A, B, A give "A;B" as rendered by ToString.
                if (string.IsNullOrEmpty(printModel.GuiderName) || printModel.GuiderName == "无")
                {
                    IEnumerable<SaleGuider> list6 = vTicketItems == null ? null : vTicketItems.SelectMany<V_TicketItem, SaleGuider>(o => o.GuiderList ?? new List<SaleGuider>());
                    if (list6 != null && list6.Any<SaleGuider>())
                    {
                        List<SaleGuider> list7 = new List<SaleGuider>();
                        foreach (SaleGuider guider in list6)
                        {
                            if (!list7.Any<SaleGuider>(o => o.GuiderUid == guider.GuiderUid))
                                list7.Add(guider);
                        }
                        printModel.GuiderName = string.Join(";", list7.Select<SaleGuider, string>(p => p.ToString()));
                    }
                }
                foreach (V_TicketItem vTicketItem in vTicketItems)
                {
                    // Per-item fallback: uses the first item's guiders whose list is non-empty,
                    // but only while the name is still empty after the step above.
                    if (string.IsNullOrEmpty(printModel.GuiderName) && vTicketItem.GuiderList != null && vTicketItem.GuiderList.Count > 0)
                        printModel.GuiderName = string.Join(";", vTicketItem.GuiderList.Select<SaleGuider, string>(o => o.ToString()).ToArray<string>());
                    // For a combo item found in the global combo map by GroupUId, the label uses
                    // that combo product's name; otherwise an item with a StandardPackage uses
                    // that package's quantity and name.
                    if (vTicketItem.GroupUId > 0L && GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(vTicketItem.GroupUId) && !flag1)
                    {
                        Product product1 = GlobalProperty.CURRENTCOMBOGROPRODUCT[vTicketItem.GroupUId];
                        string str4 = string.Empty;
                        if (vTicketItem.Package != null)
                        {
                            Decimal num2;
                            // Flag 12: if the history and current package quantities are equal
                            // (both null counts as equal), the label shows the package quantity (1
                            // when null); otherwise it shows their absolute difference, e.g.
                            // history 3 and qty 1 give "(退)2份". A zero result is shown as 1.
                            if (printModel.Flag == 12)
                            {
                                Decimal? historyQuantity = vTicketItem.Package.TicketItemPackageExtend?.HistoryQuantity;
                                Decimal? packageQty = vTicketItem.Package.Qty;
                                if (historyQuantity == packageQty)
                                    num2 = vTicketItem.Package.Qty ?? 1M;
                                else
                                    num2 = Math.Abs((vTicketItem.Package.TicketItemPackageExtend?.HistoryQuantity ?? 0M) - (vTicketItem.Package.Qty ?? 1M));
                                str4 = "(退)" + AppConvert.TrimZero(AppConvert.ToDecimal(num2 == 0M ? 1M : num2)) + "份";
                            }
                            else
                            {
                                // Other flags always show the absolute difference, treating a
                                // missing history as 0 and a missing quantity as 1: history null
                                // and qty 2 give 2份; history 2 and qty 2 give 0, which is shown as
                                // 1份.
                                num2 = Math.Abs((vTicketItem.Package.TicketItemPackageExtend?.HistoryQuantity ?? 0M) - (vTicketItem.Package.Qty ?? 1M));
                                str4 = AppConvert.TrimZero(AppConvert.ToDecimal(num2 == 0M ? 1M : num2)) + "份";
                            }
                        }
                        str3 = string.Format("{0}[套餐：{1}]", (object)str4, (object)product1.name);
                        flag1 = true;
                    }
                    else if (vTicketItem.StandardPackage != null)
                        str3 = string.Format("{0}[套餐：{1}]", (object)vTicketItem.StandardPackage.Qty, (object)vTicketItem.StandardPackage.Name);
                    // Items without a product get no print line and no printer routing; their
                    // package label is computed and then discarded at the end of the pass.
                    if (vTicketItem.BelongProduct != null)
                    {
                        Product product2 = vTicketItem.BelongProduct;
                        // The model name is overwritten with the fixed kitchen-control name for
                        // every product item, and each summary line's device name copies it.
                        printModel.Name = "厨房总控";
                        KictchenTicketPrintItemModel printItemModel = new KictchenTicketPrintItemModel();
                        printItemModel.PrintFlag = printModel.Flag;
                        printItemModel.Product = product2;
                        printItemModel.Quantity = vTicketItem.Quantity;
                        printItemModel.Price = vTicketItem.PromotionalPrice;
                        printItemModel.Attributes = vTicketItem.GetProductAttributeName();
                        printItemModel.ProductAttributes = vTicketItem.Tags;
                        if (PosClientContext.IsChineseFood)
                            printItemModel.SetAttributeLists(null, null);
                        printItemModel.Remark = vTicketItem.GetTagAndRemark();
                        printItemModel.PureRemark = vTicketItem.Remark;
                        printItemModel.CategoryId = vTicketItem.BelongProduct.categoryUId;
                        // Category name and order come from the loaded categories; a missing
                        // category gives a null name and order 0.
                        printItemModel.CategoryName = list5.FirstOrDefault<Category>(T => T.uid == vTicketItem.BelongProduct.categoryUId)?.name;
                        printItemModel.CategoryOrder = list5.FirstOrDefault<Category>(T => T.uid == vTicketItem.BelongProduct.categoryUId)?.categoryOrder ?? 0L;
                        printItemModel.Subtotal = vTicketItem.Subtotal;
                        // List price times quantity plus the attribute original price that
                        // GetProductAttributeOrignalPrice returns for that quantity, e.g. 10 × 2 +
                        // 3 = 23.
                        printItemModel.TotalOriginalMoney = vTicketItem.BelongProduct.sellPrice * vTicketItem.Quantity + vTicketItem.GetProductAttributeOrignalPrice(vTicketItem.Quantity);
                        printItemModel.PrintDeviceName = printModel.Name;
                        printItemModel.KDSUid = vTicketItem.BelongHangOrderItemUId;
                        // Hotpot type is copied only for hotpot-base prints, and only when the
                        // item's self-service data marks it as a hotpot base product.
                        if (printModel.IsHotpotBase == true)
                        {
                            if (vTicketItem.SelfServiceOrderExtData != null && vTicketItem.SelfServiceOrderExtData.isHotpotBaseProduct == true)
                                printItemModel.HotpotType = vTicketItem.SelfServiceOrderExtData.hotpotType;
                        }
                        printItemModel.AuxiliaryUnitQuantity = vTicketItem.AuxiliaryUnitQuantity;
                        printItemModel.DiscountDetails = vTicketItem.DiscountDetails;
                        // Package takes precedence over StandardPackage; the label goes into
                        // Package either way, and PackageUid comes from the package uid or from
                        // the standard package's group batch uid.
                        if (vTicketItem.Package != null)
                        {
                            printItemModel.Package = str3;
                            printItemModel.PackageUid = vTicketItem.Package?.Uid;
                            printItemModel.PackageDetail = vTicketItem.Package;
                        }
                        else if (vTicketItem.StandardPackage != null)
                        {
                            printItemModel.Package = str3;
                            printItemModel.PackageUid = vTicketItem.StandardPackage.GroupBatchUId.ToString();
                            printItemModel.StandardPackage = vTicketItem.StandardPackage;
                        }
                        // With a positive package history, the item history is scaled by the
                        // package ratio: quantity 4 in a package of qty 2 with history 3 gives 4 /
                        // 2 × 3 = 6. A zero item quantity falls back to the item's own history.
                        if (vTicketItem.Package != null && vTicketItem.Package.TicketItemPackageExtend != null && vTicketItem.Package.TicketItemPackageExtend.HistoryQuantity > 0M)
                        {
                            if (vTicketItem.Quantity == 0M)
                                printItemModel.HistoryQuantity = vTicketItem.HistoryQuantity;
                            else
                                printItemModel.HistoryQuantity = vTicketItem.Quantity / vTicketItem.Package.Qty * vTicketItem.Package.TicketItemPackageExtend.HistoryQuantity;
                        }
                        else
                            printItemModel.HistoryQuantity = vTicketItem.HistoryQuantity;
                        // Chinese food: outside flag 13, for flags 0, 3 and 4 a cancelled item
                        // prints as flag 5 and a 已下单挂起 item takes the flag mapped from its dish
                        // status; under flag 13 every item takes its mapped flag.
                        if (PosClientContext.IsChineseFood)
                        {
                            if (!flag3)
                            {
                                if (printModel.Flag == 0 || printModel.Flag == 3 || printModel.Flag == 4)
                                {
                                    if (vTicketItem.DishesStatus == DishesStatus.已取消)
                                        printItemModel.PrintFlag = 5;
                                    else if (vTicketItem.DishesStatus == DishesStatus.已下单挂起)
                                        printItemModel.PrintFlag = this.GetFlagByDishesStatus(vTicketItem.DishesStatus);
                                }
                            }
                            else
                                printItemModel.PrintFlag = this.GetFlagByDishesStatus(vTicketItem.DishesStatus);
                        }
                        // Packed items record their whole quantity as the take-away count.
                        if (vTicketItem.IsProductPacked)
                            printItemModel.TakeAwayNum = vTicketItem.Quantity;
                        long uid1 = product2.uId;
                        int? printerSchemeId = new int?();
                        // Printer uids assigned to the product, with no scheme id; a product with
                        // none is left out of both the kitchen tasks and the summary list.
                        string[] source1 = ProductPrinterManager.GetPrinterUIdsByProductUId(uid1, printerSchemeId, false);
                        if (source1 != null && source1.Length != 0)
                        {
                            UserPrinter kitchenUserPrinter = null;
                            foreach (string str4 in source1)
                            {
                                if (!string.IsNullOrEmpty(str4))
                                {
                                    // In host mode the printer comes from the preloaded list and
                                    // is null when the uid is not in it.
                                    kitchenUserPrinter = this.GetKitchenUserPrinter(Convert.ToInt64(str4), list4);
                                    bool flag4 = this.ShouldUseCallUpPrintType(printModel, printItemModel, flag3);
                                    List<KitchenPrintRuleItem> rules = null;
                                    // Self-service orders use order type 8; other orders derive
                                    // the type from the socket order, which may be null.
                                    int orderType = printModel.IsSelfServiceOrder ? 8 : AppPrinter.GetOrderType(socketOrder);
                                    // Printers with DeviceType 1 are skipped. CheckPrinterEnable
                                    // filters by order type, area and the product's cate printer
                                    // settings, and outputs the rules to apply.
                                    if (kitchenUserPrinter != null && kitchenUserPrinter.DeviceType != 1)
                                    {
                                        IEnumerable<PrinterSettingForKitchen> settings = cates != null ? cates.FirstOrDefault<Cate>(o => o.ProductUId == product2?.uId)?.printerSetting : null;
                                        if (AppPrinter.CheckPrinterEnable(kitchenUserPrinter, orderType, printModel.AreaUid, out rules, settings, socketOrder == null, flag4, printModel.IsSelfServiceOrder))
                                        {
                                            // A per-printer copy carrying this printer's name, so
                                            // the summary line keeps the kitchen-control name. The
                                            // copy is reused for every rule and copy on this
                                            // printer, and its Index is set in place.
                                            KictchenTicketPrintItemModel printItemModel1 = new KictchenTicketPrintItemModel()
                                            {
                                                Package = printItemModel.Package,
                                                PackageUid = printItemModel.PackageUid,
                                                PackageDetail = printItemModel.PackageDetail,
                                                Price = printItemModel.Price,
                                                PrintDeviceName = kitchenUserPrinter.Name,
                                                Product = printItemModel.Product,
                                                Quantity = printItemModel.Quantity,
                                                Remark = printItemModel.Remark,
                                                HistoryQuantity = printItemModel.HistoryQuantity,
                                                PureRemark = printItemModel.PureRemark,
                                                Subtotal = printItemModel.Subtotal,
                                                TotalOriginalMoney = printItemModel.TotalOriginalMoney,
                                                Attributes = printItemModel.Attributes,
                                                ProductAttributes = printItemModel.ProductAttributes,
                                                AttributeList = printItemModel.AttributeList,
                                                AttributeHasPriceList = printItemModel.AttributeHasPriceList,
                                                CategoryId = printItemModel.CategoryId,
                                                CategoryName = printItemModel.CategoryName,
                                                CategoryOrder = printItemModel.CategoryOrder,
                                                KDSUid = printItemModel.KDSUid,
                                                PrintFlag = printItemModel.PrintFlag,
                                                HotpotType = printItemModel.HotpotType,
                                                TakeAwayNum = printItemModel.TakeAwayNum,
                                                AuxiliaryUnitQuantity = printItemModel.AuxiliaryUnitQuantity,
                                                DiscountDetails = printItemModel.DiscountDetails,
                                                StandardPackage = printItemModel.StandardPackage
                                            };
                                            foreach (KitchenPrintRuleItem kitchenPrintRuleItem in rules)
                                            {
                                                int num4 = kitchenPrintRuleItem.PrintType;
                                                // The rule's print type is passed on only when
                                                // ShouldUseCallUpPrintType chose call-up printing;
                                                // otherwise tasks get a null print type.
                                                int? printType = flag4 ? new int?(num4) : new int?();
                                                // Under flag 13 with category-only printing, print
                                                // types 0 and 2 are routed through the single-item
                                                // path.
                                                bool flag5 = flag3 && printModel.IsPrintOnlyCategory && (num4 == 0 || num4 == 2);
                                                // The copy count is the rule's PrintQuantity as
                                                // adjusted by GetEffectivePrintQuantity; each copy
                                                // is queued separately with its index.
                                                int printCount = this.GetEffectivePrintQuantity(printModel, printItemModel1, kitchenPrintRuleItem.PrintQuantity, flag3);
                                                for (int index = 0; index < printCount; ++index)
                                                {
                                                    // Single tickets are used for print type 1, and for
                                                    // change-table (8), cancel (5) and rush (6) prints
                                                    // whose detail setting is not "1". When a setting is
                                                    // absent, change-table defaults to "0" and the
                                                    // others to "1", so by default only change-table
                                                    // prints go single.
                                                    bool printSingle = num4 == 1
                                                        || printModel.Flag == 8 && objectWithoutCheck1.GetValue(SystemSettingKey.ChangeTablePrintKitchenDetail, "0") != "1"
                                                        || printModel.Flag == 5 && objectWithoutCheck1.GetValue(SystemSettingKey.CancelDishPrintKitchenDetail, "1") != "1"
                                                        || printModel.Flag == 6 && objectWithoutCheck1.GetValue(SystemSettingKey.RushDishPrintKitchenDetail, "1") != "1";
                                                    // Branch order: single (or flag5), then combined for
                                                    // type 2, then category for type 3, then per-item
                                                    // for any other type. The per-item path skips the
                                                    // same flag 4 cancelled or unordered items as the
                                                    // check below.
                                                    if (printSingle | flag5)
                                                    {
                                                        printItemModel1.Index = num1;
                                                        if (PosClientContext.IsChineseFood)
                                                        {
                                                            if (printModel.Flag == 0 || printModel.Flag == 3 || printModel.Flag == 4)
                                                            {
                                                                // Under flag 4, a cancelled or not-yet-ordered item
                                                                // whose additional info says it was not kitchen
                                                                // printed skips this copy.
                                                                if ((vTicketItem.DishesStatus == DishesStatus.已取消 || vTicketItem.DishesStatus == DishesStatus.未下单) && printModel.Flag == 4 && vTicketItem.AdditionalInfo != null && !((PendingOrderItemAdditionalInfo)vTicketItem.AdditionalInfo).IsKitchenPrint)
                                                                    continue;
                                                            }
                                                            else if (printModel.Flag == 5)
                                                            {
                                                                // Cancel and rush prints with detail disabled mark
                                                                // the whole model to omit items; this value is read
                                                                // again when the data readers are built.
                                                                if (objectWithoutCheck1.GetValue(SystemSettingKey.CancelDishPrintKitchenDetail, "1") != "1")
                                                                    printModel.IsNotPrintItems = true;
                                                            }
                                                            else if (printModel.Flag == 6 && objectWithoutCheck1.GetValue(SystemSettingKey.RushDishPrintKitchenDetail, "1") != "1")
                                                                printModel.IsNotPrintItems = true;
                                                            // When every item is cancelled, flag 3 is rewritten
                                                            // to 11 on the shared model, so later items and
                                                            // everything that reads the model afterwards see
                                                            // flag 11.
                                                            if (printModel.Flag == 3 & flag2)
                                                                printModel.Flag = 11;
                                                        }
                                                        this.AddSinglePrintTask(printItemModel1, printModel, kitchenUserPrinter, list2, printType, index, flag3);
                                                    }
                                                    else if (num4 == 2 && !flag5)
                                                    {
                                                        // Combined printing happens only in the wholesale
                                                        // edition or for items whose additional info marks
                                                        // them as kitchen printed; otherwise this copy
                                                        // produces nothing.
                                                        if (PosClientContext.IndustryVersion == IndustryVersion.批发 || vTicketItem.AdditionalInfo != null && ((PendingOrderItemAdditionalInfo)vTicketItem.AdditionalInfo).IsKitchenPrint)
                                                        {
                                                            Decimal? quantity = new Decimal?(vTicketItem.Quantity);
                                                            DishesStatus? dishesStatus1 = new DishesStatus?(vTicketItem.DishesStatus);
                                                            // Passes the raw item quantity, dish status and
                                                            // weigh flag, with null for the third argument.
                                                            this.OnePrintKictchenTicketPrintModel(printItemModel1, printModel, kitchenUserPrinter, null, dishesStatus1, quantity, list2, vTicketItem.IsWeighProduct, printType, index);
                                                        }
                                                    }
                                                    else if (num4 == 3)
                                                        this.AddCategoryPrintTask(printItemModel1, printModel, kitchenUserPrinter, list2, printType, index, flag3);
                                                    else if (!PosClientContext.IsChineseFood || printModel.Flag != 0 && printModel.Flag != 3 && printModel.Flag != 4 || vTicketItem.DishesStatus != DishesStatus.已取消 && vTicketItem.DishesStatus != DishesStatus.未下单 || printModel.Flag != 4 || vTicketItem.AdditionalInfo == null || ((PendingOrderItemAdditionalInfo)vTicketItem.AdditionalInfo).IsKitchenPrint)
                                                        this.AddItemPrintTask(printItemModel1, printModel, kitchenUserPrinter, list2, printType, index, flag3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The summary list and the running index include every item that has
                            // at least one assigned printer uid, even if no printer accepted it.
                            list3.Add(printItemModel);
                            ++num1;
                        }
                    }
                    // Resets the per-item package label state before the next item.
                    str3 = "";
                    flag1 = false;
                }
            }
            // Summary lines are grouped by SetPackageItem with no print type.
            printModel.Items = this.SetPackageItem(list3, new int?());
            if (PosClientContext.IsChineseFood)
            {
                // Chinese-food mode reports the item count and, per device, how many print models
                // were queued, serialized as JSON.
                var anonymousTypeObject = new
                {
                    retailUid = vTicketItems.Count<V_TicketItem>(),
                    mainUidInfo = list2.Select(k => new
                    {
                        uid = k.DeviceUid,
                        number = k.KictchenTicketPrintModels.Count<KictchenTicketPrintModel>()
                    }).ToList()
                };
                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.KitchenPrintTaskCount, JsonHelper.ToJson(anonymousTypeObject, (JsonSerializerSettings)null));
            }
            // When kitchen printing uses the ticket print device, none of the queued kitchen tasks
            // are sent here; only the summary step below can run.
            if (!this.IsKitchenPrintUseTicketPrintDevice)
            {
                // The service is created only outside host mode; in host mode every model goes to
                // hostPrintTasks instead.
                IPrintService service = flag ? null : PrintServiceFactory.Create();
                foreach (KicthenTicketPrintTask kicthenTicketPrintTask in list2)
                {
                    // Each task is sorted first; models with print type 1 are then sorted again
                    // individually.
                    this.SortItemForTask(kicthenTicketPrintTask);
                    foreach (KictchenTicketPrintModel kictchenTicketPrintModel in kicthenTicketPrintTask.KictchenTicketPrintModels)
                    {
                        kictchenTicketPrintModel.DeviceId = kicthenTicketPrintTask.DeviceUid;
                        int? printType = kictchenTicketPrintModel.PrintType;
                        if (printType.HasValue)
                        {
                            if (printType.Value == 1)
                                this.SortItem(kictchenTicketPrintModel, false);
                        }
                        // Package grouping is redone for each model with that model's own print
                        // type.
                        kictchenTicketPrintModel.Items = this.SetPackageItem(kictchenTicketPrintModel.Items, kictchenTicketPrintModel.PrintType);
                        ITextTemplatePrintDataProvider dataProvider;
                        // Uses the new template reader when a template exists for the printer kind
                        // (driver or normal) and the model's size; otherwise the older reader gets
                        // the model flag and the omit-items value.
                        if (TagKitchenTicketDataReader.HasNewTemplate(kictchenTicketPrintModel.PrintMode != PrintModeEnum.DrivePrint ? PrintPrinterType.Normal : PrintPrinterType.Driver, kictchenTicketPrintModel.PrintSize))
                        {
                            bool isNotPrintItems = printModel.IsNotPrintItems;
                            // Under the new template, change-table prints with detail disabled
                            // omit items even if the shared model does not.
                            if (!this.IsChangeTablePrintDetail(kictchenTicketPrintModel.Flag) && kictchenTicketPrintModel.Flag == 8)
                                isNotPrintItems = true;
                            dataProvider = new TagKitchenTicketDataReader(kictchenTicketPrintModel.PrintSize, isNotPrintItems, printModel.IsPrintOnlyCategory)
                            {
                                UseDrivePrint = kictchenTicketPrintModel.PrintMode == PrintModeEnum.DrivePrint
                            };
                        }
                        else
                            dataProvider = new KitchenTicketDataReader()
                            {
                                Flag = new int?(kictchenTicketPrintModel.Flag),
                                IsNotPrintItems = printModel.IsNotPrintItems
                            };
                        // Both paths use the ticket print action when the model is marked for the
                        // ticket device; the service path also registers the failure and success
                        // callbacks.
                        if (flag)
                            this.AddHostKitchenPrintTask(hostPrintTasks, kicthenTicketPrintTask.DeviceUid, kictchenTicketPrintModel.IsKitchenPrintUseTicketPrintDevice ? PrintAction.Ticket : this.KitchenTicketPrintAction, kictchenTicketPrintModel, dataProvider);
                        else
                            service.AddPrintTask(kictchenTicketPrintModel.IsKitchenPrintUseTicketPrintDevice ? PrintAction.Ticket : this.KitchenTicketPrintAction, (object)kictchenTicketPrintModel, dataProvider, new Action<string, PrintTask, IPrintAdapter>(this.PrintFailedCallBack), new Action<PrintTask, IPrintAdapter>(this.PrintSuccessCallBack));
                    }
                }
            }
            // The summary print runs only when at least one routed item exists and the total
            // printer is enabled for the order type; in host mode it receives the same task list.
            if (printModel.Items == null || printModel.Items.Count <= 0 || !AppPrinter.CheckTotalPrinterEnable(AppPrinter.GetOrderType(socketOrder), socketOrder == null))
                return;
            this.KitchenTicketNewTotalPrinter(printModel, false, null, null, hostPrintTasks);
        }

        private List<UserPrinter> GetAllUserPrinters()
        {
            // A null repository result becomes an empty list, so host mode always has a list to
            // search.
            return ObjectsContainer.GetObject<IUserPrinterRepository>(false).GetAll(false) ?? new List<UserPrinter>();
        }

        private UserPrinter GetKitchenUserPrinter(long printerUId, List<UserPrinter> hostUserPrinters)
        {
            // With a list, returns the matching uid or null and does not query elsewhere; without
            // a list, asks the product printer manager by uid.
            if (hostUserPrinters != null)
                return hostUserPrinters.FirstOrDefault<UserPrinter>(t => t.UId == printerUId);
            return ProductPrinterManager.GetAddressByPrinterUId(printerUId);
        }

        private void AddHostKitchenPrintTask(
          List<HostKitchenPrintTask> hostPrintTasks,
          long printerUId,
          PrintAction printAction,
          object taskModel,
          ITextTemplatePrintDataProvider dataProvider)
        {
            // Does nothing without a list. Otherwise it appends a task with the printer, action,
            // model and reader, and takes the description from TabletNumber when the model is a
            // KictchenTicketPrintModel, else null.
            if (hostPrintTasks == null)
                return;
            HostKitchenPrintTask kitchenPrintTask = new HostKitchenPrintTask();
            kitchenPrintTask.PrinterUId = printerUId;
            kitchenPrintTask.Action = printAction;
            kitchenPrintTask.TaskModel = taskModel;
            kitchenPrintTask.DataProvider = dataProvider;
            kitchenPrintTask.Description = (taskModel as KictchenTicketPrintModel)?.TabletNumber;
            hostPrintTasks.Add(kitchenPrintTask);
        }
    }
}
