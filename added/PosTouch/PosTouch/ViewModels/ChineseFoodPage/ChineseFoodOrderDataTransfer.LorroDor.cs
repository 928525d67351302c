using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static partial class ChineseFoodOrderDataTransfer
    {
        /// <summary>
        /// The held orders of a linked-table group merged into one ticket. Lines of the same dish (same product,
        /// name, price, remark, attributes, combo and dish status) on several tables become one line whose quantity
        /// and subtotal are the sums; each merged line keeps, in <see cref="V_TicketItem.LorroDorInfos"/>, the
        /// table order lines it stands for and, in <see cref="V_TicketItem.LorroDorTableInfos"/>, each table's
        /// share (new objects, the given table infos are not changed). Combo lines stay per table. The ticket's
        /// total and quantity are the orders' sums, its people the tables' people, its held orders all the orders.
        /// Both callers (the group's detail screen and its checkout) ask for the same merge, whatever
        /// <paramref name="isExistMultiPersons"/> says.
        /// </summary>
        public static V_Ticket PretreatOrderForLorroDor(IEnumerable<PendingOrderExtend> pendingOrderExtends, List<LorroDorTableInfo> lorroDorTableInfos, bool isExistMultiPersons)
        {
            var ticket = new V_Ticket
            {
                Items = new List<V_TicketItem>(),
                hangOrderTempUids = new List<long>(),
                IsLorroDor = true
            };
            var tableInfos = (lorroDorTableInfos ?? new List<LorroDorTableInfo>()).Where(T => T != null && T.TableStatus != null).ToList();
            var orders = (pendingOrderExtends ?? Enumerable.Empty<PendingOrderExtend>()).Where(T => T != null && T.Order != null).ToList();
            decimal totalAmount = 0m;
            decimal quantity = 0m;
            var remarks = new List<string>();
            foreach (var extend in orders)
            {
                var order = extend.Order;
                ticket.hangOrderTempUids.Add(order.Uid);
                totalAmount += order.TotalAmount;
                if (!string.IsNullOrEmpty(order.Remark) && !remarks.Contains(order.Remark))
                {
                    remarks.Add(order.Remark);
                }
                var tableInfo = tableInfos.FirstOrDefault(T => T.TableStatus.Uid == order.TableStatusUid);
                var pendingItems = (extend.Items ?? Enumerable.Empty<PendingOrderItem>()).Where(T => T != null).ToList();
                if (pendingItems.Count == 0)
                {
                    continue;
                }
                var ticketItems = PendingOrderDataTransfer.ConvertPendingOrderItemToVTicketItem(pendingItems) ?? new List<V_TicketItem>();
                for (int i = 0; i < pendingItems.Count && i < ticketItems.Count; i++)
                {
                    var pendingItem = pendingItems[i];
                    var ticketItem = ticketItems[i];
                    ticketItem.DishesStatus = pendingItem.DishesStatus;
                    ticketItem.Subtotal = pendingItem.SubTotal;
                    var lorroDorInfo = new LorroDorInfo
                    {
                        TableStatusUid = order.TableStatusUid,
                        PendingOrderUid = order.Uid,
                        PendingOrderItemUid = pendingItem.Uid,
                        Quantity = pendingItem.Quantity
                    };
                    var sameLine = ticketItem.Package == null ? ticket.Items.FirstOrDefault(T => IsSameLorroDorLine(T, ticketItem)) : null;
                    if (sameLine == null)
                    {
                        ticketItem.LorroDorInfos = new List<LorroDorInfo> { lorroDorInfo };
                        ticketItem.LorroDorTableInfos = new List<LorroDorTableInfo>();
                        AddLorroDorTableShare(ticketItem, tableInfo, pendingItem.Quantity);
                        ticket.Items.Add(ticketItem);
                    }
                    else
                    {
                        sameLine.Quantity += ticketItem.Quantity;
                        sameLine.Subtotal += ticketItem.Subtotal;
                        sameLine.LorroDorInfos.Add(lorroDorInfo);
                        AddLorroDorTableShare(sameLine, tableInfo, pendingItem.Quantity);
                    }
                    quantity += pendingItem.Quantity;
                }
            }
            ticket.TotalAmount = totalAmount;
            ticket.Quantity = quantity;
            ticket.Peoples = tableInfos.Sum(T => T.PeopleCount);
            ticket.Remark = string.Join(",", remarks);
            ticket.TableUId = tableInfos.FirstOrDefault()?.TableStatus.TableUid ?? orders.FirstOrDefault()?.Order.TableUid ?? 0L;
            return ticket;
        }

        private static bool IsSameLorroDorLine(V_TicketItem line, V_TicketItem item)
        {
            return line.Package == null
                && line.ProductUId == item.ProductUId
                && line.Name == item.Name
                && line.Price == item.Price
                && line.PromotionalPrice == item.PromotionalPrice
                && (line.Remark ?? string.Empty) == (item.Remark ?? string.Empty)
                && line.GroupUId == item.GroupUId
                && line.DishesStatus == item.DishesStatus
                && PeltaLin.Infrastructure.Data.JsonHelper.ToJson(line.Tags) == PeltaLin.Infrastructure.Data.JsonHelper.ToJson(item.Tags);
        }

        private static void AddLorroDorTableShare(V_TicketItem item, LorroDorTableInfo tableInfo, decimal quantity)
        {
            if (tableInfo == null)
            {
                return;
            }
            var share = item.LorroDorTableInfos.FirstOrDefault(T => T.TableStatus.Uid == tableInfo.TableStatus.Uid);
            if (share == null)
            {
                item.LorroDorTableInfos.Add(new LorroDorTableInfo(tableInfo.Area, tableInfo.Table, tableInfo.TableStatus) { Quantity = quantity });
            }
            else
            {
                share.Quantity += quantity;
            }
        }
    }
}
