/*
 * Splits the shopping-cart lines across to-be-cleared tables by each line's per-table quantities,
 * and turns each table's share into a new pending order that is sent with the others in one batch
 * request. BuildAppendTicketByTableStatusUid groups cloned items into one V_Ticket per table
 * status uid. SaveToBeClearedLorroDorAppendOrders turns each ticket into a cloned table status, an
 * order, its items and kitchen print data, then sends them together. The view model's
 * allTableStatuses, allTables and allAreas lists are only read. CurrentCustomer and markNo are
 * shared with the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class AllTableOrderDetailViewModel:Bindable
    {
        /// <summary>
        /// 为待点订单保存点餐并生成订单
        /// </summary>
        private bool SaveToBeClearedLorroDorAppendOrders()
        {
            var ticketInfoByTableStatusUid = BuildAppendTicketByTableStatusUid();
            // An empty dictionary means no cart line had a positive quantity for a known table, so
            // nothing is sent.
            if (ticketInfoByTableStatusUid.Count            == 0)
                return false;
            var pendingOrderTemporaryRepository = ObjectsContainer.GetObject<IPendingOrderTemporaryRepository>();
            var requestModel     = new LorroDorOrderRequestModel();
            var printModels      = new BatchClientContextData();
            printModels.ClientContextDatas = new List<ClientContextData>();
            foreach (var ticketInfo in ticketInfoByTableStatusUid)
            {
                //先加上原有的随时台信息
                var oldTableStatus = allTableStatuses.FirstOrDefault(T => T.Uid == ticketInfo.Key);

                // A table status uid that is missing from allTableStatuses is skipped, and no
                // order is built for it.
                if (oldTableStatus == null)
                    continue;
                var table  = allTables.FirstOrDefault(T => T.UId == oldTableStatus.TableUid);
                var region = allAreas.FirstOrDefault(A => A.UId == oldTableStatus.RegionUid);
                // The print name is filled only when both the region and the table are found, as
                // "Region Table"; otherwise it stays empty.
                var name   = region != null && table != null ? $@"{region.Name} {table.Name}" : string.Empty;
                //再通过copy的方法，把原订单里的随时台状态Clone成新的
                var waitUpdateLorroDorGroupUid = UIdGenerator.CreateNew();
                var newTableStatus = LorroDorToBeClearedAppendHelper.BuildAppendTableStatus(oldTableStatus, 
                    UIdGenerator.CreateNew(),
                    waitUpdateLorroDorGroupUid,
                    SecurityContext.Cashier.UId, Convert.ToInt32(SecurityContext.Account.UserId), DateTime.Now
                    , ShoppingcartViewModel.Current.Ticket.Remark);
                var vTicket = ticketInfo.Value;
                // The per-table ticket takes its people count and table from the new status, not
                // from the cart ticket.
                vTicket.Peoples        = newTableStatus.PeopleCount;
                vTicket.TableUId = newTableStatus.TableUid;
                foreach (var viewModel in vTicket.Items)
                {
                    //把已点菜单的随时台信息清掉
                    viewModel.LorroDorTableInfos = null;
                }
                

                // Discounts are worked out with the current customer, or with an empty Customer
                // when none is set.
                CurrTicket.GetDiscountAfterResult(vTicket, CurrentCustomer ?? new Customer());
                var extend = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(vTicket,
                                 newTableStatus, waitUpdateLorroDorGroupUid);
                // Each new order is its own group, so its GroupUid equals its Uid.
                extend.Order.GroupUid = extend.Order.Uid;
                // A cart customer with UId above zero replaces CurrentCustomer. The replacement
                // carries over to later tables and to the print data built below.
                if (ShoppingcartViewModel.Current.Customer != null && ShoppingcartViewModel.Current.Customer.UId > 0)
                {
                    CurrentCustomer = ShoppingcartViewModel.Current.Customer;
                    newTableStatus.CustomerUid   = CurrentCustomer.UId;
                    newTableStatus.CustomerCategoryUid = CurrentCustomer.CustomerCategoryUId;
                    extend.Order.CustomerUid = CurrentCustomer.UId;
                }
                var requestData = new AddPendingOrderRequestModel
                {
                    TableStatus        = newTableStatus,
                    Order              = extend.Order.ToHostRecord(),
                    OrderItems         = extend.Items.ToHostRecords(),
                    IsUseInventoryLock = PosClientContext.IsUseInventoryLock
                };
                requestModel.Models.Add(requestData);
                var chineseFoodOrderPrintData =
                    new ChineseFoodOrderPrintData(extend, newTableStatus, CurrentCustomer,
                        ChineseFoodOrderPrintManager.KitchenPrintFlag.Append, default(KitchenOrderState), name, table)
                    {
                        IsAppendOrderOnToBeClearedTable = true,
                        PrintOrderItems                 = extend.Items.ToList()
                    };
                printModels.ClientContextDatas.Add(new ClientContextData
                {
                    ChineseFoodOrderPrintData = chineseFoodOrderPrintData,
                    LogSensitiveData =  new LogSensitiveData(newTableStatus, extend)
                    {
                        AddItems=extend.Items
                    }
                });
            }

            // If every table was skipped, no request is sent.
            if (requestModel.Models.Count == 0) return false;
            var field = new ActionRequestCallbackData()
            {
                ContextData = printModels,
            };
            // All tables go in one call with the print contexts attached. On failure the returned
            // content is shown and the temporary orders are kept.
            if (!BaseClientAction.SendAndWaitResponse(2104, requestModel, out var content, field))
            {
                AppMessageBox.Show(content);
                return false;
            }
            // Temporary orders for this mark number are removed only after the request succeeds,
            // and then the view reloads.
            pendingOrderTemporaryRepository.DeleteByMarkNo(markNo);
            Refresh();
            return true;
        }
        /// <summary>
        /// 构建要加菜的单
        /// </summary>
        private Dictionary<long, V_Ticket> BuildAppendTicketByTableStatusUid()
        {
            var ticketInfoByTableStatusUid =   new Dictionary<long, V_Ticket>();
            // Holds one standard-package group uid per table status, so that all standard-package
            // clones for a table share one GroupBatchUId.
            var groupByStandardPackageUid  = new Dictionary<long, long>();
            foreach (var item in ShoppingcartViewModel.Current.Ticket.Items)
            {
                if(item.LorroDorTableInfos==null || item.LorroDorTableInfos.Count == 0)
                    continue;
                foreach (var lorroDorTableInfo in item.LorroDorTableInfos)
                {
                    // Table entries with zero or negative quantity, or without a table status, add
                    // nothing.
                    if(lorroDorTableInfo.Quantity <= 0)
                        continue;
                    if(lorroDorTableInfo.TableStatus==null)
                        continue;
                    // Each table entry gets its own clone, so a cart line split over three tables
                    // yields three items.
                    var clone = item.Clone(false);
                    clone.Quantity = lorroDorTableInfo.Quantity;
                    if (clone.Package != null)
                    {
                        // The package quantity is this table's share.
                        clone.Package.Qty = lorroDorTableInfo.Quantity;
                    }
                    else if (clone.StandardPackage != null)
                    {
                        // A standard package's quantity and price are divided by the number of
                        // table entries on the line, counting any skipped ones. For example, Qty 6
                        // and Price 30 over 3 entries give 2 and 10 per table.
                        clone.StandardPackage.Qty   = clone.StandardPackage.Qty / item.LorroDorTableInfos.Count;
                        clone.StandardPackage.Price = clone.StandardPackage.Price / item.LorroDorTableInfos.Count;
                    }
                    // A fresh uid per clone keeps the split items apart from one another.
                    clone.BelongHangOrderItemUId    = UIdGenerator.CreateNew();
                    if (!ticketInfoByTableStatusUid.TryGetValue(lorroDorTableInfo.TableStatus.Uid, out var existsOrder))
                    {
                        // The first item for a table creates that table's ticket. If it is a
                        // standard package, it also creates the table's package group.
                        if (clone.StandardPackage != null)
                        {
                            var standardPackageUid = UIdGenerator.CreateNew();
                            groupByStandardPackageUid.Add(lorroDorTableInfo.TableStatus.Uid,standardPackageUid);
                            clone.StandardPackage.GroupBatchUId = standardPackageUid;
                        }
                        existsOrder = new V_Ticket();
                        ticketInfoByTableStatusUid.Add(lorroDorTableInfo.TableStatus.Uid, existsOrder);
                    }
                    else
                    {
                        if (clone.StandardPackage != null)
                        {
                            // A table whose first item was not a standard package gets its package
                            // group here, the first time one appears.
                            if (!groupByStandardPackageUid.TryGetValue(lorroDorTableInfo.TableStatus.Uid,
                                out var standardPackageUid))
                            {
                                standardPackageUid = UIdGenerator.CreateNew();
                                groupByStandardPackageUid.Add(lorroDorTableInfo.TableStatus.Uid,standardPackageUid);
                            }
                            clone.StandardPackage.GroupBatchUId = standardPackageUid;
                        }
                    }
                    
                    // The clone is placed on the table's ticket through CurrTicket.SetItem.
                    CurrTicket.SetItem(existsOrder, clone);
                }
            }

            return ticketInfoByTableStatusUid;
        }
        /// <summary>
        /// Joins the region name and the table name with no separator. A missing region, table or
        /// lookup list adds nothing, so the result can be empty.
        /// </summary>
        private string GetTableName(TableStatus T)
        {
            var region = allAreas?.FirstOrDefault(A => A.UId == T.RegionUid);
            var table  = allTables?.FirstOrDefault(A => A.UId == T.TableUid);
            return $@"{region?.Name ?? String.Empty}{table?.Name ?? String.Empty}";
        }

    }
}
