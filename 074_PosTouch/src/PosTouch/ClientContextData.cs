/*
 * Holds the context a client action carries for a table's pending order: kitchen print inputs,
 * action-log data, data for moving an order's items to another table, and table-clear records.
 * LogSensitiveData and HuanTaiLogSensitiveData turn item lists into ClientActionDetailItem entries
 * through ClientActionDescriptionHelper, and drop any action or detail the helper returns as null.
 * PCCData's static builders make one ClearTableItem per table status or pending order. Each item
 * gets a fresh uid, and the result records the current cashier's uid and, where one can be found,
 * the uid of the ticket linked to that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Core;

namespace PosTouch
{
    /// <summary>
    /// Groups the optional pieces of context for one action; each property is assigned on its own
    /// and stays null until set.
    /// </summary>
    public class ClientContextData
    {
        public ChineseFoodOrderPrintData ChineseFoodOrderPrintData { get; set; }
        public LogSensitiveData LogSensitiveData { get; set; }
        public HuanTaiLogSensitiveData HuanTaiLogSensitiveData { get; set; }

        public PCCData PCCData { get; set; }

        /// <summary>
        /// Maps a pending order uid to a PendingOrderState; null until a caller assigns a
        /// dictionary.
        /// </summary>
        public Dictionary<long, PendingOrderState> PendingOrderTraceStateBeforeByOrderUid { get; set; }

    }

    public class BatchClientContextData
    {
        public List<ClientContextData> ClientContextDatas { get; set; }
    }

    public class ChineseFoodOrderPrintData
    {
        /// <summary>
        /// Sets only the values passed in; PeopleCount, PrintOrderItems, TicketItems, PaidAmount,
        /// CouponUnapidAmount, refundRemark and IsAppendOrderOnToBeClearedTable keep their defaults
        /// (0, null or false) until a caller sets them.
        /// </summary>
        public ChineseFoodOrderPrintData(PendingOrderExtend pendingOrderExtend, TableStatus tableStatus, Customer customer,
            ViewModels.ChineseFoodPage.ChineseFoodOrderPrintManager.KitchenPrintFlag flag, KitchenOrderState orderState, string tableInfo,RestaurantTable table)
        {
            PendingOrderExtend = pendingOrderExtend;
            CurrentCustomer = customer;
            KitchenPrintFlag = flag;
            KitchenOrderState = orderState;
            TableInfo = tableInfo;
            CurrentTable = table;
            CurrentTableStatus = tableStatus;
        }
        public ViewModels.ChineseFoodPage.ChineseFoodOrderPrintManager.KitchenPrintFlag KitchenPrintFlag { get; set; }

        public KitchenOrderState KitchenOrderState { get; set; }

        public RestaurantTable CurrentTable { get; set; }
        public string TableInfo { get; set; }
        public int PeopleCount { get; set; }


        public PendingOrderExtend PendingOrderExtend { get; set; }
        public Customer CurrentCustomer { get; set; }

        public TableStatus CurrentTableStatus { get; set; }



        public List<PendingOrderItem> PrintOrderItems { get; set; }

        public IEnumerable<V_TicketItem> TicketItems { get; set; }



        public decimal? PaidAmount { get; set; }

        public decimal? CouponUnapidAmount { get; set; }
        public string refundRemark { get; set; }

        public bool IsAppendOrderOnToBeClearedTable { get; set; }
    }

    public class LogSensitiveData
    {
        /// <summary>
        /// The order and its items are copied only when an extend is given. SetTableInfo runs in
        /// every case and reads TableStatus.RegionUid, so tableStatus must not be null.
        /// </summary>
        public LogSensitiveData(TableStatus tableStatus, PendingOrderExtend pendingOrderExtend)
        {
            TableStatus = tableStatus;
            if (pendingOrderExtend != null)
            {
                PendingOrder = pendingOrderExtend.Order;
                Items = pendingOrderExtend.Items;
            }
            SetTableInfo();
        }

        string tableInfo { get; set; }

        /// <summary>
        /// Resolves both repositories from InstanceFactory and builds an "area table" label. A
        /// missing area or table leaves its half blank, so an area named "Hall" with no table found
        /// gives "Hall ".
        /// </summary>
        private void SetTableInfo()
        {
            var repository = InstanceFactory.Current.GetInstance<IRestaurantAreaRepsoitory>();
            var repository2 = InstanceFactory.Current.GetInstance<IRestaurantTableRepository>();

            var currentArea = repository.GetByUid(TableStatus.RegionUid);
            var currentTable = repository2.GetRestaurantTableByUId(TableStatus.TableUid);

            tableInfo = $"{currentArea?.Name} {currentTable?.Name}";

        }


        public TableStatus TableStatus { get; set; }
        public PendingOrder PendingOrder { get; set; }
        public string Remark { get; set; }
        public IEnumerable<PendingOrderItem> Items { get; set; }
        public IEnumerable<PendingOrderItem> AddItems { get; set; }
        public IEnumerable<PendingOrderItem> RemoveItems { get; set; }
        public IEnumerable<PendingOrderItem> PartRefundItems { get; set; }

        public bool IsAdd { get; set; }

        /// <summary>
        /// Builds at most one detail entry from up to three actions, in the order added, removed,
        /// part-refunded. Any action the helper returns as null is skipped. The result is an empty
        /// sequence when the helper gives no detail item, otherwise a one-element array.
        /// </summary>
        public IEnumerable<ClientActionDetailItem> GetActionDetailItems()
        {
            List<ClientActionItem> clientActionItems = new List<ClientActionItem>();
            ClientActionItem addActionItem = ClientActionDescriptionHelper.CreateActionItem(ClientActionType.AddByCompany, AddItems);
            if (addActionItem != null)
            {
                clientActionItems.Add(addActionItem);
            }
            ClientActionItem removeActionItem = ClientActionDescriptionHelper.CreateActionItem(ClientActionType.RemoveByCompany, RemoveItems);
            if (removeActionItem != null)
            {
                clientActionItems.Add(removeActionItem);
            }
            ClientActionItem partRefundActionItem = ClientActionDescriptionHelper.CreateActionItem(ClientActionType.PartRefund, PartRefundItems);
            if (partRefundActionItem != null)
            {
                clientActionItems.Add(partRefundActionItem);
            }

            // Falls back to table uid 0 when TableStatus is null.
            ClientActionDetailItem detailItem = ClientActionDescriptionHelper.CreateDetailItem(TableStatus?.TableUid ?? 0, clientActionItems, Remark);
            if (detailItem == null)
            {
                return Enumerable.Empty<ClientActionDetailItem>();
            }
            else
            {
                ClientActionDetailItem[] arr = new ClientActionDetailItem[] { detailItem };
                return arr;
            }
        }
    }

    public class HuanTaiLogSensitiveData
    {
        public PendingOrderExtend FromPendingOrderExtend { get; set; }
        public long ToPendingOrderUid { get; set; }

        /// <summary>
        /// Records the source order's items twice: first as removed from the source order's table,
        /// then as added to toTableUid. The result has zero to two entries in that order.
        /// </summary>
        public IEnumerable<ClientActionDetailItem> GetActionDetailItems(long toTableUid)
        {
            // Returns nothing when there is no source order, or when its item list is null or
            // empty.
            if (FromPendingOrderExtend?.Order == null || !(FromPendingOrderExtend.Items?.Any() ?? false))
            {
                return Enumerable.Empty<ClientActionDetailItem>();
            }
            List<ClientActionDetailItem> _detailItems = new List<ClientActionDetailItem>();
            // The same materialized list is used for both the remove and the add actions, so both
            // log entries name identical items.
            var  clientActionItems = FromPendingOrderExtend.Items.ToList();
            var  removeActionItem = ClientActionDescriptionHelper.CreateActionItem(ClientActionType.RemoveByCompany, clientActionItems);
            var  removeActionDetail = ClientActionDescriptionHelper.CreateDetailItem(FromPendingOrderExtend.Order.TableUid, new[] { removeActionItem });
            if (removeActionDetail != null)
            {
                _detailItems.Add(removeActionDetail);
            }
            var  addActionItem = ClientActionDescriptionHelper.CreateActionItem(ClientActionType.AddByCompany, clientActionItems);
            var  addActionDetail = ClientActionDescriptionHelper.CreateDetailItem(toTableUid, new[] { addActionItem });
            if (addActionDetail != null)
            {
                _detailItems.Add(addActionDetail);
            }
            return _detailItems;
        }
    }


    public class PCCData
    {
        /// <summary>
        /// 已付时收银员工号
        /// </summary>
        public long CashierUid { get; set; }

        public List<ClearTableItem> ClearTableItems { get; set; }

        /// <summary>
        /// Starts with an empty list so a new instance never has null ClearTableItems; the builders
        /// then replace it with their own list.
        /// </summary>
        public PCCData()
        {
            ClearTableItems = new List<ClearTableItem>();
        }


        /// <summary>
        /// Gathers the related table statuses: by group uid when MarkNo is null or empty, otherwise
        /// by MarkNo. tableStatus must not be null. The result is null when no statuses are found.
        /// </summary>
        public static PCCData BuildData(TableStatus tableStatus)
        {
            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
            if (string.IsNullOrEmpty(tableStatus.MarkNo))
            {
                var tableStatuses = tableStatusRepository.GetTableStatusByGroupUid(tableStatus.GroupUid);
                return BuildDataForClearTables(tableStatuses);
            }
            else
            {
                var tableStatuses = tableStatusRepository.GetTableStatusByMarkNo(tableStatus.MarkNo);

                return BuildDataForClearTables(tableStatuses);
            }
        }

        private static PCCData BuildDataForClearTables(IEnumerable<TableStatus> tableStatuses)
        {
            // Returns null rather than an empty PCCData when there is nothing to clear.
            if (tableStatuses == null || tableStatuses.Count() == 0)
            {
                return null;
            }

            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            // Tickets are loaded once, using the group uid of the first status, and reused for
            // every status in the loop. A null result becomes an empty list, so the later lookups
            // yield a null ticket uid instead of throwing.
            var tickets = ticketRepository.GetTicketsByTicketGroupUid(tableStatuses.FirstOrDefault().GroupUid) ??
                          new List<Ticket>();

            var result = new PCCData();
            // Uses the cashier from SecurityContext, so a cashier must be signed in when this
            // runs.
            result.CashierUid = SecurityContext.Cashier.UId;

            var list = new List<ClearTableItem>();
            foreach (var tableStatus in tableStatuses)
            {
                var clearTableItem = new ClearTableItem();
                clearTableItem.uid = UIdGenerator.CreateNew();
                clearTableItem.tableUid = tableStatus.TableUid;
                // Only a positive pending order uid links an order and ticket. With
                // PendingOrderUid null or 0, the item records just its uid and table uid.
                if (tableStatus.PendingOrderUid != null && tableStatus.PendingOrderUid > 0)
                {
                    clearTableItem.hangOrderUid = tableStatus.PendingOrderUid;
                    // Picks the first ticket whose hangOrderTempUids contains this order's uid; if
                    // no ticket matches, ticketUid stays null.
                    clearTableItem.ticketUid = tickets.FirstOrDefault(T => T.hangOrderTempUids != null && T.hangOrderTempUids.Contains(tableStatus.PendingOrderUid.GetValueOrDefault()))?.UId;
                }
                list.Add(clearTableItem);
            }

            result.ClearTableItems = list;

            return result;
        }

        /// <summary>
        /// Wraps a single order so it follows the same path as the batch builder.
        /// </summary>
        public static PCCData BuildDataForConfirmPendingOrder(PendingOrder pendingOrder)
        {
            return BuildDataForConfirmPendingOrders(new List<PendingOrder> {pendingOrder});
        }

        /// <summary>
        /// Builds one clear item per pending order, and looks up that order's ticket through the
        /// repository on each pass. A null or empty input returns null.
        /// </summary>
        public static PCCData BuildDataForConfirmPendingOrders(IEnumerable<PendingOrder> pendingOrders)
        {
            if (pendingOrders == null || pendingOrders.Count() == 0)
            {
                return null;
            }

            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            var result = new PCCData();
            result.CashierUid = SecurityContext.Cashier.UId;
            var list = new List<ClearTableItem>();
            foreach (var pendingOrder in pendingOrders)
            {
                var clearTableItem = new ClearTableItem();
                clearTableItem.uid = UIdGenerator.CreateNew();
                clearTableItem.hangOrderUid = pendingOrder.Uid;
                clearTableItem.tableUid = pendingOrder.TableUid;


                var ticket = ticketRepository.GetByTicketHangOrderUid(pendingOrder.Uid);

                clearTableItem.ticketUid = ticket?.UId;
                list.Add(clearTableItem);

                var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
                var tableStatus = tableStatusRepository.GetTableStatusByUid(pendingOrder.TableStatusUid);
            }
            result.ClearTableItems = list;

            return result;
        }
    }
}
