/*
 * Opens the shopping cart dialog for a joined-table order and, once the cart is confirmed, turns
 * the cart into one pending-order request per table. The cart is prepared first: it is switched to
 * LorroDor mode, given the table infos and markNo, loaded from the temporary store when a saved
 * order exists, and given member price rules. Each confirmed item is split by its
 * LorroDorTableInfos into one V_Ticket per table status. Each per-table ticket then takes one of
 * three paths: append to a to-be-cleared table, merge into the table's existing pending order, or
 * create a new order. All order requests and their print and log contexts go out together in a
 * single batch call. State is shared through the ShoppingcartViewModel.Current instance,
 * GlobalProperty.CURRENTCUSTOMER, markNo and the cached allTables, allTableStatuses, allAreas and
 * allPendingOrderExtends lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using System.Data;
using PeltaLin.ApplicationServices;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Windows.Forms;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services;
using PeltaLin.Persistence;
using PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood;
using PeltaLin.UIKit;
using System.Collections.Concurrent;
using PeltaLin.HostExtension;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 订单明细
    /// </summary>
    public partial class AllTableOrderDetailViewModel : Bindable
    {
        /// <summary>
        /// 新增订单
        /// </summary>
        public IViewCommand AddOrderItemsCommand
        {
            // The getter builds a new ActionCommand on every read, so nothing happens until the
            // command is executed.
            get
            {
                return new ActionCommand(obj =>
                {
                    // A customer with UId above zero is pushed into the global slot and the cart
                    // refreshed with true before the cart is cleared and reconfigured. The same
                    // push is repeated after reconfiguration with false.
                    if (CurrentCustomer != null && CurrentCustomer.UId > 0)
                    {
                        GlobalProperty.CURRENTCUSTOMER = CurrentCustomer;
                        ShoppingcartViewModel.Current.refreshCustomer(true);
                    }
                    // The cache is cleared first, so the LorroDor flags, table infos, markNo and
                    // people count set next land on a reset cart.
                    ShoppingcartViewModel.Current.ClearCache();
                    ShoppingcartViewModel.Current.IsLorroDor = true;
                    ShoppingcartViewModel.Current.Ticket.IsLorroDor = true;
                    var tempLorroDorTableInfos = BuildLorroDorTableInfosForAddOrderItems();
                    // Infos without a TableStatus are dropped, and infos sharing a status Uid
                    // collapse to the first one. For example, infos for statuses 7, 7 and 9 give
                    // the keys 7 and 9. The dictionary is read later when each split ticket's key
                    // is resolved.
                    var tempDictTableStatuses = tempLorroDorTableInfos.Where(T => T?.TableStatus != null).GroupBy(T => T.TableStatus.Uid).ToDictionary(T => T.Key, T => T.First().TableStatus);
                    ShoppingcartViewModel.Current.LorroDorTableInfos = tempLorroDorTableInfos;
                    // markNo is the key into the temporary store: it is read below to load a saved
                    // order and deleted only after a successful send.
                    ShoppingcartViewModel.Current.LorroDorMarkNoForLorroDorMode = markNo;
                    ShoppingcartViewModel.Current.Ticket.Peoples = PeopleCount;
                    if (CurrentCustomer != null && CurrentCustomer.UId > 0)
                    {
                        GlobalProperty.CURRENTCUSTOMER = CurrentCustomer;
                        ShoppingcartViewModel.Current.refreshCustomer(false);
                    }
                    var objectRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>(); var pendingOrderTemporaryRepository = ObjectsContainer.GetObject<IPendingOrderTemporaryRepository>();

                    // 保存当前点单下去，这样才能打印---温单修改会从暂存数据库拿到原单对应的菜品
                    var tempPendingOrderExtend = pendingOrderTemporaryRepository.GetPendingOrderExtendFromTemporaryByMarkNo(markNo);
                    // The cart ticket is replaced only when a temporary extend exists with an
                    // order and at least one item; otherwise the cart keeps the empty ticket
                    // prepared above.
                    if (tempPendingOrderExtend != null && tempPendingOrderExtend.Order != null && tempPendingOrderExtend.Items != null && tempPendingOrderExtend.Items.Count() > 0)
                    {
                        RestaurantTable tempFindTable = null;
                        // The table is found by a fallback chain. First the status matching the
                        // order's TableStatusUid, else the first LorroDor info's status. Then that
                        // status's table from allTables, else from the repository. As a last
                        // resort the first cached table is used. If every step yields null, no
                        // ticket is loaded.
                        var findTableStatus = allTableStatuses?.FirstOrDefault(T => T.Uid == tempPendingOrderExtend.Order.TableStatusUid);
                        if (findTableStatus == null)
                        {
                            findTableStatus = LorroDorTableInfos?.FirstOrDefault()?.TableStatus;
                        }
                        if (findTableStatus != null)
                        {
                            tempFindTable = allTables?.FirstOrDefault(T => T.UId == findTableStatus.TableUid);
                            if (tempFindTable == null)
                            {
                                tempFindTable = objectRepository.GetRestaurantTableByUId(findTableStatus.TableUid);
                            }
                        }
                        if (tempFindTable == null)
                        {
                            tempFindTable = allTables?.FirstOrDefault();
                        }
                        if (tempFindTable != null)
                        {
                            var newTicket = ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(tempPendingOrderExtend, tempFindTable);
                            ShoppingcartViewModel.Current.SetTemporaryTicket(newTicket, false);
                            // The people count is set again because SetTemporaryTicket installs a
                            // different ticket from the one that received it before.
                            ShoppingcartViewModel.Current.Ticket.Peoples = PeopleCount;
                        }
                    }

                    // 记录所有桌台的会员价规则
                    var restaurantOpenTableRules = objectRepository.GetRestaurantOpenTableRules();
                    // Rules are collected only for table statuses with no pending order
                    // (PendingOrderUid null or not above zero), only when a rule's Tables names
                    // the status's TableUid, and only once per Rule.Uid. For example, two free
                    // tables both listed in one rule add that rule once.
                    if (restaurantOpenTableRules != null)
                    {
                        var tempRestaurantOpenTableRules = new List<RestaurantOpenTableRuleDTO>();
                        foreach (var findTable in allTableStatuses)
                        {
                            if (findTable.PendingOrderUid == null || findTable.PendingOrderUid <= 0)
                            {
                                var findRules = restaurantOpenTableRules.Where(T => T.Tables != null && T.Tables.Any(O => O.TableUid == findTable.TableUid)).ToList();
                                if (findRules != null && findRules.Count > 0)
                                {
                                    foreach (var rule in findRules)
                                    {
                                        if (!tempRestaurantOpenTableRules.Any(T => T.Rule.Uid == rule.Rule.Uid))
                                            tempRestaurantOpenTableRules.Add(rule);
                                    }
                                }
                            }
                        }
                        // With no matching rule the cart's RestaurantOpenTableRules is left as it
                        // was rather than set to an empty list.
                        if (tempRestaurantOpenTableRules.Count > 0)
                            ShoppingcartViewModel.Current.RestaurantOpenTableRules = tempRestaurantOpenTableRules;
                    }

                    // The dialog is modal and owned by the detail window. Only a true result
                    // proceeds; any other result just clears the cart ticket.
                    var shoppingWindow = new ShoppingcartWindow(null);
                    shoppingWindow.SetOwner(AllTableOrderDetailWindow);
                    var result = shoppingWindow.ShowDialogEx();
                    if (result == true)
                    {
                        // A confirmed cart with no items skips all order building and falls
                        // through to the ticket clear below.
                        if (ShoppingcartViewModel.Current.Ticket != null &&
                            ShoppingcartViewModel.Current.Ticket.Items != null &&
                            ShoppingcartViewModel.Current.Ticket.Items.Count > 0)
                        {
                            // lorrodorModel gathers one AddPendingOrderRequestModel per resolved
                            // table, and batchEvent gathers the matching print and log context, so
                            // both are sent in one call.
                            LorroDorOrderRequestModel lorrodorModel = new LorroDorOrderRequestModel();
                            var multTable2VTicket = new Dictionary<long, V_Ticket>();// key=>桌台UID
                            // One GroupBatchUId is kept per table status Uid, so all
                            // standard-package items on one table share a group while different
                            // tables never share one.
                            var multTable2LorroDorStandardPackageGroupBatchUId = new Dictionary<long, long>();
                            BatchClientContextData batchEvent = new BatchClientContextData();
                            batchEvent.ClientContextDatas = new List<ClientContextData>();
                            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

                            // 先分单
                            foreach (var item in ShoppingcartViewModel.Current.Ticket.Items)
                            {
                                // An item with no table infos is assigned to no table and so
                                // appears in no order.
                                if (item.LorroDorTableInfos == null || item.LorroDorTableInfos.Count == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    foreach (var lorrodorInfo in item.LorroDorTableInfos)
                                    {
                                        // Shares with zero or negative quantity produce no item
                                        // for that table.
                                        if (lorrodorInfo.Quantity <= decimal.Zero) continue;
                                        V_TicketItem newItem = item.Clone(false);
                                        // Each share becomes a clone of the cart item carrying the
                                        // share's quantity. For example, an item of 3 split as 2
                                        // and 1 yields clones of 2 and 1 for two tables.
                                        newItem.Quantity = lorrodorInfo.Quantity;
                                        // Each table's package quantity is the table's share.
                                        if (newItem.Package != null) newItem.Package.Qty = lorrodorInfo.Quantity;
                                        else if (newItem.StandardPackage != null) { newItem.StandardPackage.Qty = newItem.StandardPackage.Qty / item.LorroDorTableInfos.Count; newItem.StandardPackage.Price = newItem.StandardPackage.Price / item.LorroDorTableInfos.Count; }
                                        // The fresh BelongHangOrderItemUId marks the clone as
                                        // newly added. The existing-order path collects these ids
                                        // and matches them against converted item Uids to choose
                                        // what to print.
                                        newItem.BelongHangOrderItemUId = UIdGenerator.CreateNew();
                                        // The first share seen for a table creates that table's
                                        // ticket, and later shares for the same table are appended
                                        // to it.
                                        if (!multTable2VTicket.ContainsKey(lorrodorInfo.TableStatus.Uid))
                                        {
                                            // 记录桌台对应的临时套餐分组，组别正常不能重复
                                            if (newItem.StandardPackage != null)
                                            {
                                                var newStandardPackageGroupBatchUId = UIdGenerator.CreateNew();
                                                multTable2LorroDorStandardPackageGroupBatchUId.Add(lorrodorInfo.TableStatus.Uid, newStandardPackageGroupBatchUId);
                                                newItem.StandardPackage.GroupBatchUId = newStandardPackageGroupBatchUId;
                                            }

                                            var newTicket = new V_Ticket();
                                            CurrTicket.SetItem(newTicket, newItem);
                                            multTable2VTicket.Add(lorrodorInfo.TableStatus.Uid, newTicket);
                                        }
                                        else
                                        {
                                            // 联台的菜品关联临时套餐分组，组别正常不能重复
                                            if (newItem.StandardPackage != null)
                                            {
                                                // If this table's first dish had no standard package,
                                                // no group id was recorded for the table then, so the
                                                // first later dish that has one records it here.
                                                long newStandardPackageGroupBatchUId;
                                                if (!multTable2LorroDorStandardPackageGroupBatchUId.TryGetValue(lorrodorInfo.TableStatus.Uid, out newStandardPackageGroupBatchUId))
                                                {
                                                    newStandardPackageGroupBatchUId = UIdGenerator.CreateNew();
                                                    multTable2LorroDorStandardPackageGroupBatchUId.Add(lorrodorInfo.TableStatus.Uid, newStandardPackageGroupBatchUId);
                                                }
                                                newItem.StandardPackage.GroupBatchUId = newStandardPackageGroupBatchUId;
                                            }
                                            // Later clones for an already seen table are added to
                                            // the ticket created for it.
                                            CurrTicket.SetItem(multTable2VTicket[lorrodorInfo.TableStatus.Uid], newItem);
                                        }
                                    }
                                }
                            }


                            // Only tables that received at least one share are turned into orders.
                            if (multTable2VTicket.Count > 0)
                            {
                                string requestResult;
                                foreach (var kv in multTable2VTicket)
                                {
                                    // The key is a table status Uid. When it cannot be resolved,
                                    // that table gets neither a request nor a print context.
                                    var findTableStatus = ResolveAddOrderTableStatus(kv.Key, tempDictTableStatuses);
                                    if (findTableStatus != null)
                                    {
                                        // A true result selects the append path for a
                                        // to-be-cleared table. Otherwise the status's
                                        // PendingOrderUid decides between merging into an existing
                                        // order and creating a new one.
                                        var appendHangOrder = IsGeneratedToBeClearedAppendTableStatus(findTableStatus);

                                        // 生成本地打印数据ClientContextData
                                        ClientContextData eventContext = new ClientContextData();
                                        // The area text is "area name table name" only when both
                                        // the table and its area are found in the caches, and
                                        // empty otherwise.
                                        string findTableAreaText = "";
                                        var findTable = allTables.FirstOrDefault(T => T.UId == findTableStatus.TableUid);
                                        var findTableArea = allAreas.FirstOrDefault(T => T.UId == findTableStatus.RegionUid);
                                        if (findTableArea != null && findTable != null)
                                        {
                                            findTableAreaText = findTableArea.Name + " " + findTable.Name;
                                        }
                                        V_TicketItem seatFreePackage = null;
                                        // A seat fee item is added only for a positive seatingFee
                                        // with a positive product of fee and people count, so a
                                        // table with zero people gets none. For example, a fee of
                                        // 2 with 4 people gives a seat fee item for 4. It is added
                                        // before the branch split, so all three paths carry it.
                                        if (findTable != null && findTable.seatingFee != null && findTable.seatingFee > decimal.Zero && findTable.seatingFee * findTableStatus.PeopleCount > decimal.Zero)
                                        {
                                            var seatFeeProduct = Product.BuildSeatFee(findTable.seatingFee.Value, findTable.RestaurantAreaUId);
                                            seatFreePackage = VTicketManager.ConvertItem(seatFeeProduct, findTableStatus.PeopleCount);
                                            // The seat fee takes the first item's OrderBatchUid.
                                            // Items[0] always exists here because each per-table
                                            // ticket is created together with its first item.
                                            seatFreePackage.OrderBatchUid = kv.Value.Items[0].OrderBatchUid;
                                            CurrTicket.SetItem(kv.Value, seatFreePackage);
                                        }
                                        if (appendHangOrder)
                                        {
                                            // The cart ticket's remark is copied onto the table
                                            // status, which is sent with the request.
                                            findTableStatus.Remark = ShoppingcartViewModel.Current.Ticket.Remark;

                                            // The table's PendingOrderUid, or 0 when it has none,
                                            // is passed as the order uid for conversion.
                                            var findPendingOrder = findTableStatus.PendingOrderUid ?? 0;
                                            kv.Value.Peoples = findTableStatus.PeopleCount;
                                            kv.Value.TableUId = findTableStatus.TableUid;
                                            foreach (var item in kv.Value.Items)
                                            {
                                                item.LorroDorTableInfos = null; // temp 置空进支付页面的联台
                                            }
                                            // Discounts are worked out before conversion. When no
                                            // customer is set, an empty Customer is passed instead
                                            // of null.
                                            CurrTicket.GetDiscountAfterResult(kv.Value, CurrentCustomer ?? new Customer());
                                            PendingOrderExtend newPendingOrderExtend = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(kv.Value, findTableStatus, findPendingOrder, null);
                                            newPendingOrderExtend.Order.GroupUid = newPendingOrderExtend.Order.Uid; // 组单UID
                                            // When the cart ended with a customer of UId above
                                            // zero, that customer replaces CurrentCustomer and is
                                            // stamped on the table status and the new order.
                                            if (ShoppingcartViewModel.Current.Customer != null && ShoppingcartViewModel.Current.Customer.UId > 0)
                                            {
                                                CurrentCustomer = ShoppingcartViewModel.Current.Customer;
                                                findTableStatus.CustomerUid = CurrentCustomer.UId;
                                                findTableStatus.CustomerCategoryUid = CurrentCustomer.CustomerCategoryUId;
                                                newPendingOrderExtend.Order.CustomerUid = CurrentCustomer.UId;
                                            }
                                            lorrodorModel.Models.Add(new AddPendingOrderRequestModel()
                                            {
                                                Order = newPendingOrderExtend.Order.ToHostRecord(),
                                                OrderItems = newPendingOrderExtend.Items.ToHostRecords(),
                                                TableStatus = findTableStatus,
                                                IsUseInventoryLock = PosClientContext.IsUseInventoryLock
                                            });
                                            // The print data uses the Append flag, is marked as an
                                            // append on a to-be-cleared table, and prints every
                                            // item of the new order.
                                            eventContext.ChineseFoodOrderPrintData = new ChineseFoodOrderPrintData(newPendingOrderExtend, findTableStatus, currentCustomer, ChineseFoodOrderPrintManager.KitchenPrintFlag.Append, KitchenOrderState.Normal, findTableAreaText, findTable)
                                            {
                                                IsAppendOrderOnToBeClearedTable = true,
                                                PrintOrderItems = newPendingOrderExtend.Items.ToList(),
                                            };
                                            eventContext.LogSensitiveData = new LogSensitiveData(findTableStatus, newPendingOrderExtend) { IsAdd = true, AddItems = newPendingOrderExtend.Items };
                                        }
                                        else
                                        {
                                            var findPendingOrderUid = findTableStatus.PendingOrderUid;
                                            // A table that already has a pending order receives a
                                            // merged order of its old items plus the new ones.
                                            if (findPendingOrderUid != null && findPendingOrderUid > 0)
                                            {
                                                // 老订单新加菜品
                                                if (kv.Value.Items != null && kv.Value.Items.Count > 0)
                                                {
                                                    // The old order comes from the cached
                                                    // allPendingOrderExtends, and its table is looked up
                                                    // by the order's own TableUid.
                                                    var oldPendingOrderExtend = allPendingOrderExtends.FirstOrDefault(T => T.Order.Uid == findTableStatus.PendingOrderUid.Value);
                                                    var tempOldTicket = ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(oldPendingOrderExtend, allTables.FirstOrDefault(T => T.UId == oldPendingOrderExtend.Order.TableUid));
                                                    var countNewTicket = new V_Ticket();
                                                    countNewTicket.Remark = tempOldTicket.Remark;
                                                    countNewTicket.Peoples = tempOldTicket.Peoples;
                                                    // The merged ticket carries the stored order's
                                                    // RowVersion and lists the old order's Uid in
                                                    // hangOrderTempUids. Remark, people count and
                                                    // deposit come from the old ticket.
                                                    countNewTicket.RowVersion = oldPendingOrderExtend.Order.RowVersion;
                                                    countNewTicket.Deposit = tempOldTicket.Deposit;
                                                    countNewTicket.hangOrderTempUids = new List<long> { oldPendingOrderExtend.Order.Uid };
                                                    countNewTicket.TableUId = findTableStatus.TableUid;

                                                    var addItemUids = new List<long>();
                                                    // Old items go in before the new ones, and only the
                                                    // new items' ids are recorded in addItemUids.
                                                    foreach (var item in tempOldTicket.Items)
                                                    {
                                                        CurrTicket.SetItem(countNewTicket, item);
                                                    }
                                                    foreach (var item in kv.Value.Items)
                                                    {
                                                        addItemUids.Add(item.BelongHangOrderItemUId);
                                                        CurrTicket.SetItem(countNewTicket, item);
                                                    }
                                                    // A cart customer of UId above zero replaces
                                                    // CurrentCustomer and is written onto the old order
                                                    // before discounting.
                                                    if (ShoppingcartViewModel.Current.Customer != null && ShoppingcartViewModel.Current.Customer.UId > 0)
                                                    {
                                                        CurrentCustomer = ShoppingcartViewModel.Current.Customer;
                                                        oldPendingOrderExtend.Order.CustomerUid = ShoppingcartViewModel.Current.Customer.UId;
                                                    }
                                                    // Discounts run over the combined ticket, so old and
                                                    // new items are priced together.
                                                    CurrTicket.GetDiscountAfterResult(countNewTicket, CurrentCustomer ?? new Customer());
                                                    // Conversion reuses the existing PendingOrderUid and
                                                    // is given the old extend, so the request replaces
                                                    // that order rather than adding a second one.
                                                    var finalPendingOrderExtend = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(countNewTicket, findTableStatus, findPendingOrderUid.Value, oldPendingOrderExtend);
                                                    lorrodorModel.Models.Add(new AddPendingOrderRequestModel
                                                    {
                                                        Order = finalPendingOrderExtend.Order.ToHostRecord(),
                                                        OrderItems = finalPendingOrderExtend.Items.ToHostRecords(),
                                                        TableStatus = findTableStatus,
                                                        IsUseInventoryLock = PosClientContext.IsUseInventoryLock
                                                    });
                                                    // Only items whose Uid matches a recorded new-item
                                                    // id are printed, so the kitchen does not receive
                                                    // the old dishes again.
                                                    var printItems = finalPendingOrderExtend.Items.Where(T => addItemUids.Contains(T.Uid)).ToList();
                                                    eventContext.ChineseFoodOrderPrintData = new ChineseFoodOrderPrintData(finalPendingOrderExtend,
                                                        findTableStatus,
                                                        currentCustomer,
                                                        ChineseFoodOrderPrintManager.KitchenPrintFlag.Append,
                                                        KitchenOrderState.Normal,
                                                        findTableAreaText,
                                                        findTable)
                                                    {
                                                        PrintOrderItems = printItems
                                                    };
                                                    // The log data is flagged as an addition and lists
                                                    // only the printed new items.
                                                    eventContext.LogSensitiveData = new LogSensitiveData(findTableStatus, finalPendingOrderExtend) { IsAdd = true, AddItems = printItems };
                                                }
                                            }
                                            else
                                            {
                                                // 新订单下单
                                                kv.Value.Peoples = findTableStatus.PeopleCount;
                                                // A table without an order gets a new order under a
                                                // freshly generated Uid.
                                                kv.Value.TableUId = findTableStatus.TableUid;
                                                CurrTicket.GetDiscountAfterResult(kv.Value, CurrentCustomer ?? new Customer());
                                                PendingOrderExtend newPendingOrderExtend = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(kv.Value, findTableStatus,
                                                UIdGenerator.CreateNew(), null);
                                                // The status object is marked Ordered and given the
                                                // new order Uid before the request is built, so the
                                                // request sends the updated status.
                                                findTableStatus.Status = TableInStatus.Ordered;
                                                findTableStatus.PendingOrderUid = newPendingOrderExtend.Order.Uid;
                                                lorrodorModel.Models.Add(new AddPendingOrderRequestModel()
                                                {
                                                    Order = newPendingOrderExtend.Order.ToHostRecord(),
                                                    OrderItems = newPendingOrderExtend.Items.ToHostRecords(),
                                                    TableStatus = findTableStatus,
                                                    IsUseInventoryLock = PosClientContext.IsUseInventoryLock
                                                });
                                                // A new order prints with the Default flag and
                                                // includes all of its items, and its log data is not
                                                // flagged as an addition.
                                                eventContext.ChineseFoodOrderPrintData = new ChineseFoodOrderPrintData(newPendingOrderExtend, findTableStatus, currentCustomer, ChineseFoodOrderPrintManager.KitchenPrintFlag.Default, KitchenOrderState.Normal, findTableAreaText, findTable) { PrintOrderItems = newPendingOrderExtend.Items.ToList() };
                                                eventContext.LogSensitiveData = new LogSensitiveData(findTableStatus, newPendingOrderExtend);
                                            }
                                        }
                                        // A context is added for every resolved table, even one
                                        // whose existing-order branch added no request.
                                        batchEvent.ClientContextDatas.Add(eventContext);
                                    }
                                }

                                var request = new ActionRequestCallbackData();
                                request.ContextData = batchEvent;
                                // The batch of contexts rides in the callback data while
                                // lorrodorModel carries all table orders, so every table is
                                // submitted by one numbered action. On failure, requestResult
                                // holds the text that is shown to the user.
                                if (BaseClientAction.SendAndWaitResponse(2104, lorrodorModel, out requestResult, request))
                                {
                                    // The temporary order for markNo is deleted only after a
                                    // successful send. A failed send leaves it in place for the
                                    // next attempt to load.
                                    pendingOrderTemporaryRepository.DeleteByMarkNo(markNo);
                                    ShoppingcartViewModel.Current.ClearTicket(false, false, true);
                                    // When the auto-print setting matches "1", the window stays
                                    // open and reloads. Otherwise it closes with a true
                                    // DialogResult if it exists.
                                    if (systemSettingRepository.EqualsValue(SystemSettingKey.Meal_AutoPrintLorroDorRestaurantTicket, "1", "0"))
                                    {
                                        Refresh();
                                    }
                                    else
                                    {
                                        if (AllTableOrderDetailWindow != null)
                                        {
                                            AllTableOrderDetailWindow.DialogResult = true;
                                            AllTableOrderDetailWindow.Close();
                                        }                                        
                                    }
                                }
                                else
                                {
                                    // On failure the window stays open and only the message is
                                    // shown, though the cart ticket is still cleared just below.
                                    AppMessageBox.Show(requestResult);
                                }
                            }
                        }
                        // The cart ticket is cleared after a confirmed dialog whether or not there
                        // were items and whether or not the send succeeded.
                        ShoppingcartViewModel.Current?.ClearTicket(false, false, true);
                    }
                    else
                    {
                        // A cancelled or closed dialog also leaves the cart ticket cleared.
                        ShoppingcartViewModel.Current?.ClearTicket(false, false, true);
                    }
                });
            }
        }
    }
}
