using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The linked-table group's own steps the detail screen's part files call: an order's discounts worked out
    /// again, the tables dishes are added to, and the dishes appended to a group whose tables are to be cleared.
    /// </summary>
    public partial class AllTableOrderDetailViewModel
    {
        /// <summary>
        /// A table's order priced again by the till's checkout: the order as a ticket (its table's lines), its
        /// discounts for the group's member (a blank customer when the order has another or none), then back to
        /// an order with the same uid, the same line uids, row version and group. The order as it was when it has
        /// no header or lines.
        /// </summary>
        private PendingOrderExtend ExecuteDiscount(PendingOrderExtend pendingOrderExtend)
        {
            if (pendingOrderExtend == null || pendingOrderExtend.Order == null || pendingOrderExtend.Items == null || !pendingOrderExtend.Items.Any())
            {
                return pendingOrderExtend;
            }
            var order = pendingOrderExtend.Order;
            var table = allTables?.FirstOrDefault(T => T.UId == order.TableUid);
            var ticket = ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(pendingOrderExtend, table);
            if (ticket == null)
            {
                return pendingOrderExtend;
            }
            var customer = CurrentCustomer != null && CurrentCustomer.UId > 0 && CurrentCustomer.UId == order.CustomerUid ? CurrentCustomer : new Customer();
            CurrTicket.GetDiscountAfterResult(ticket, customer);
            var tableStatus = allTableStatuses?.FirstOrDefault(T => T.Uid == order.TableStatusUid);
            return ChineseFoodOrderDataTransfer.ConvertVTicketToSameOrder(ticket, tableStatus, pendingOrderExtend) ?? pendingOrderExtend;
        }

        /// <summary>
        /// The tables the cart splits added dishes over: the listed tables (new objects, so the cart's split does
        /// not touch the screen's), a table to be cleared standing as the status appended to it when there is one.
        /// </summary>
        private List<LorroDorTableInfo> BuildLorroDorTableInfosForAddOrderItems()
        {
            var result = new List<LorroDorTableInfo>();
            foreach (var info in LorroDorTableInfos ?? new List<LorroDorTableInfo>())
            {
                if (info == null || info.TableStatus == null)
                {
                    continue;
                }
                // A status generated for appending to a table to be cleared is reached through that table.
                if (IsGeneratedToBeClearedAppendTableStatus(info.TableStatus))
                {
                    continue;
                }
                var tableStatus = info.TableStatus.Status == TableInStatus.ToBeCleared
                    ? FindToBeClearedAppendTableStatus(info.TableStatus) ?? info.TableStatus
                    : info.TableStatus;
                if (result.Any(T => T.TableStatus.Uid == tableStatus.Uid))
                {
                    continue;
                }
                result.Add(new LorroDorTableInfo(info.Area, info.Table, tableStatus));
            }
            return result;
        }

        /// <summary>
        /// The status a table's share of added dishes goes to: the status the cart split them on (from the split's
        /// tables, else the group's), a table to be cleared standing as the status appended to it; null when the
        /// group holds no such status.
        /// </summary>
        private TableStatus ResolveAddOrderTableStatus(long tableStatusUid, Dictionary<long, TableStatus> tableStatuses)
        {
            TableStatus tableStatus = null;
            if (tableStatuses == null || !tableStatuses.TryGetValue(tableStatusUid, out tableStatus) || tableStatus == null)
            {
                tableStatus = allTableStatuses?.FirstOrDefault(T => T != null && T.Uid == tableStatusUid);
            }
            if (tableStatus != null && tableStatus.Status == TableInStatus.ToBeCleared)
            {
                return FindToBeClearedAppendTableStatus(tableStatus) ?? tableStatus;
            }
            return tableStatus;
        }

        /// <summary>
        /// True for a status generated to take dishes appended to a table to be cleared: not the group's main
        /// status, not itself to be cleared, standing on a table of the group whose status is to be cleared.
        /// </summary>
        private bool IsGeneratedToBeClearedAppendTableStatus(TableStatus tableStatus)
        {
            if (tableStatus == null || tableStatus.Uid == tableStatus.GroupUid || tableStatus.Status == TableInStatus.ToBeCleared)
            {
                return false;
            }
            return (allTableStatuses ?? Enumerable.Empty<TableStatus>()).Any(T => T != null
                && T.Uid != tableStatus.Uid
                && T.TableUid == tableStatus.TableUid
                && T.Status == TableInStatus.ToBeCleared);
        }

        private TableStatus FindToBeClearedAppendTableStatus(TableStatus toBeClearedTableStatus)
        {
            return (allTableStatuses ?? Enumerable.Empty<TableStatus>()).FirstOrDefault(T => T != null
                && T.TableUid == toBeClearedTableStatus.TableUid
                && IsGeneratedToBeClearedAppendTableStatus(T));
        }

        /// <summary>
        /// Dishes appended to a linked-table group whose tables are to be cleared (paid, not yet cleared): the
        /// cart opens over the group's main tables to be cleared; dishes confirmed there are saved as a new order
        /// per table on a status appended to it (<see cref="SaveToBeClearedLorroDorAppendOrders"/>). True when
        /// the host took them.
        /// </summary>
        public bool AppendOrderItemsForToBeClearedLorroDor()
        {
            var tableInfos = (LorroDorTableInfos ?? new List<LorroDorTableInfo>())
                .Where(T => T != null && T.TableStatus != null && T.TableStatus.Status == TableInStatus.ToBeCleared)
                .ToList();
            var mainTableStatusUids = LorroDorToBeClearedAppendHelper.GetMainTableStatuses(tableInfos.Select(T => T.TableStatus)).Select(T => T.Uid).ToList();
            if (mainTableStatusUids.Count > 0)
            {
                tableInfos = tableInfos.Where(T => mainTableStatusUids.Contains(T.TableStatus.Uid)).ToList();
            }
            if (tableInfos.Count == 0)
            {
                return false;
            }
            var cart = ShoppingcartViewModel.Current;
            if (CurrentCustomer != null && CurrentCustomer.UId > 0)
            {
                GlobalProperty.CURRENTCUSTOMER = CurrentCustomer;
                cart.refreshCustomer(true);
            }
            cart.ClearCache();
            cart.IsLorroDor = true;
            cart.Ticket.IsLorroDor = true;
            cart.LorroDorTableInfos = tableInfos.Select(T => new LorroDorTableInfo(T.Area, T.Table, T.TableStatus)).ToList();
            cart.LorroDorMarkNoForLorroDorMode = markNo;
            cart.Ticket.Peoples = tableInfos.Sum(T => T.PeopleCount);
            if (CurrentCustomer != null && CurrentCustomer.UId > 0)
            {
                GlobalProperty.CURRENTCUSTOMER = CurrentCustomer;
                cart.refreshCustomer(false);
            }
            var result = false;
            try
            {
                var shoppingWindow = new ShoppingcartWindow(null);
                if (AllTableOrderDetailWindow != null)
                {
                    shoppingWindow.SetOwner(AllTableOrderDetailWindow);
                }
                else
                {
                    PeltaLin.UIKit.Extensions.SetOwner(shoppingWindow, ChineseFoodSpaceManageViewModel.Current.WindowHandle);
                }
                if (shoppingWindow.ShowDialogEx() == true
                    && cart.Ticket != null && cart.Ticket.Items != null && cart.Ticket.Items.Count > 0)
                {
                    result = SaveToBeClearedLorroDorAppendOrders();
                }
            }
            finally
            {
                ShoppingcartViewModel.Current?.ClearTicket(false, false, true);
            }
            return result;
        }
    }
}
