/*
 * Works out which quantities of an order's previous items are no longer present in its current
 * items and turns them into refund records. The constructor wraps both item lists in
 * RefundItemGroup objects that carry a working Qty. GetOrderRefundItems first offsets old against
 * new quantities where the full key matches, then where only ProductUid matches. It then builds
 * one PendingOrderRefundItem for every old entry with quantity left. The offset passes change the
 * working Qty values and the lists, so a second call on the same instance works on already reduced
 * quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Objects;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderRefundItem = PeltaLin.Domain.Objects.PendingOrderRefundItem;

namespace PeltaLin.HostExtension.Services
{
    public class OrderRefundCompareService
    {
        PendingOrder order;
        /// <summary>
        /// ritems wraps the current items and oldRitems the previous ones; the offset passes
        /// consume both.
        /// </summary>
        List<RefundItemGroup> ritems = new List<RefundItemGroup>();
        List<RefundItemGroup> oldRitems = new List<RefundItemGroup>();

        public OrderRefundCompareService(PendingOrder order, IEnumerable<PendingOrderItem> items, IEnumerable<PendingOrderItem> oldItems)
        {
            this.order = order;
            // A null list counts as empty. With no old items, no refunds are produced.
            if (items != null)
            {
                foreach (var item in items)
                {
                    ritems.Add(new RefundItemGroup(item));
                }
            }

            if (oldItems != null)
            {
                foreach (var oldItem in oldItems)
                {
                    oldRitems.Add(new RefundItemGroup(oldItem));
                }
            }
        }

        public List<PendingOrderRefundItem> GetOrderRefundItems()
        {
            List<PendingOrderRefundItem> list = new List<PendingOrderRefundItem>();
            if (!oldRitems.Any())
            {
                return list;
            }
            // Exact-key matching runs first, so same-product lines with different prices,
            // discounts or attributes are paired with their own counterparts before the looser
            // ProductUid pass takes whatever is left.
            SubByKey();
            SubByProductUid();

            var now = DateTime.Now;
            foreach (var oldItem in oldRitems)
            {
                decimal itemComboQty;
                itemComboQty = 0;
                if (oldItem.OrderItem.PromotionComboGroupUid > 0)
                {
                    // The combo quantity is scaled to the refunded share. Combo quantity 2 on an
                    // item of Quantity 4 with 1 left to refund gives 2 * 1 / 4 = 0.5.
                    itemComboQty = oldItem.OrderItem.PromotionComboGroupQuantity * oldItem.Qty / oldItem.OrderItem.Quantity;
                }
                // One record per leftover old line, copying prices, barcode, attributes and combo
                // fields from that line. RefundQuantity is the leftover Qty, and CashierUid is
                // OptCashierUid when non-zero, otherwise CashierUid.
                list.Add(new PendingOrderRefundItem()
                {
                    Uid = UIdGenerator.CreateNew()
                    ,
                    UserId = order.UserId
                    ,
                    PendingOrderUid = order.Uid
                    ,
                    ProductUid = oldItem.OrderItem.ProductUid
                    ,
                    ProductName = oldItem.OrderItem.ProductName
                    ,
                    RefundQuantity = oldItem.Qty
                    ,
                    RefundTime = now
                    ,
                    CreatedDateTime = now
                    ,
                    UpdatedDateTime = now
                    ,
                    BuyPrice = oldItem.OrderItem.BuyPrice
                    ,
                    SellPrice = oldItem.OrderItem.SellPrice
                    ,
                    SystemPrice = oldItem.OrderItem.SystemPrice
                    ,
                    CustomerPrice = oldItem.OrderItem.CustomerPrice
                    ,
                    CustomerDiscount = oldItem.OrderItem.CustomerDiscount
                    ,
                    Barcode = oldItem.OrderItem.Barcode
                    ,
                    ProductAttributes = oldItem.OrderItem.ProductAttributes
                    ,
                    PromotionComboGroupBatchNo = oldItem.OrderItem.PromotionComboGroupBatchNo
                    ,
                    PromotionComboGroupRuleUid = oldItem.OrderItem.PromotionComboGroupRuleUid
                    ,
                    PromotionComboGroupUid = oldItem.OrderItem.PromotionComboGroupUid
                    ,
                    PromotionComboGroupName = oldItem.OrderItem.PromotionComboGroupName
                    ,
                    PromotionComboGroupSellPrice = oldItem.OrderItem.PromotionComboGroupSellPrice
                    ,
                    PromotionComboGroupQuantity = itemComboQty
                    ,
                    CashierUid = order.OptCashierUid == 0 ? order.CashierUid : order.OptCashierUid
                    ,
                    UpdatedBy = order.UpdatedBy
                });
            }

            return list;
        }

        private void SubByProductUid()
        {
            // The groups are built from the full ritems list, so new lines drained to 0 in
            // SubByKey are still present and subtract nothing.
            var productUidGroupDict = GroupItemByProductUid(this.ritems);
            for (int j = oldRitems.Count - 1; j >= 0; j--)
            {
                var oldRItem = oldRitems[j];
                if (!productUidGroupDict.TryGetValue(oldRItem.OrderItem.ProductUid, out var items))
                {
                    continue;
                }

                // Take old qty 5 against new lines of 2 and 4, visited last first. 5 > 4 leaves
                // the old line at 1 and drops the 4-line. Then 1 ≤ 2 leaves that new line at 1 and
                // removes the old line, so nothing is refunded for it.
                for (int k = items.Count - 1; k >= 0; k--)
                {
                    var item = items[k];
                    // A new line smaller than the old remainder is used up and removed from the
                    // group. Otherwise the old line is fully covered, removed from oldRitems, and
                    // the scan moves on to the next old line.
                    if (oldRItem.Qty > item.Qty)
                    {
                        oldRItem.Qty -= item.Qty;
                        item.Qty = 0;
                        items.RemoveAt(k);
                    }
                    else
                    {
                        item.Qty -= oldRItem.Qty;
                        oldRItem.Qty = 0;
                        // Removing index j is allowed because j runs downward, so the lines still
                        // to visit keep their indexes.
                        this.oldRitems.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        private Dictionary<long, List<RefundItemGroup>> GroupItemByProductUid(List<RefundItemGroup> items)
        {
            var groupDict = new Dictionary<long, List<RefundItemGroup>>();
            foreach (var ritem in items)
            {
                if (!groupDict.TryGetValue(ritem.OrderItem.ProductUid, out var lst))
                {
                    lst = new List<RefundItemGroup>();
                    groupDict[ritem.OrderItem.ProductUid] = lst;
                }
                lst.Add(ritem);
            }
            return groupDict;
        }

        private void SubByKey()
        {
            var groupDict = GroupItemByKey(this.ritems);
            // Same offset rule as SubByProductUid, but only lines whose whole key string matches
            // are paired.
            for (int j = oldRitems.Count - 1; j >= 0; j--)
            {
                var oldRItem = oldRitems[j];
                if (!groupDict.TryGetValue(oldRItem.Key, out var items))
                {
                    continue;
                }

                for (int k = items.Count - 1; k >= 0; k--)
                {
                    var item = items[k];
                    if (oldRItem.Qty > item.Qty)
                    {
                        oldRItem.Qty -= item.Qty;
                        item.Qty = 0;
                        items.RemoveAt(k);
                    }
                    else
                    {
                        item.Qty -= oldRItem.Qty;
                        oldRItem.Qty = 0;
                        this.oldRitems.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        private Dictionary<string, List<RefundItemGroup>> GroupItemByKey(List<RefundItemGroup> items)
        {
            var groupDict = new Dictionary<string, List<RefundItemGroup>>();
            foreach (var ritem in items)
            {
                if (!groupDict.TryGetValue(ritem.Key, out var lst))
                {
                    lst = new List<RefundItemGroup>();
                    groupDict[ritem.Key] = lst;
                }
                lst.Add(ritem);
            }
            return groupDict;
        }

        /// <summary>
        /// Pairs an order item with its matching key and a mutable quantity that the offset passes
        /// reduce. OrderItem.Quantity itself is not changed.
        /// </summary>
        private class RefundItemGroup
        {
            public PendingOrderItem OrderItem { get; set; }
            public string Key { get; set; }
            public decimal Qty { get; set; }

            public RefundItemGroup(PendingOrderItem item)
            {
                OrderItem = item;
                Key = GetRefundItemKey(item);
                Qty = item.Quantity;
            }

            /// <summary>
            /// Joins the product, prices, discount, barcode, combo fields and each attribute's
            /// value, package and quantity with ';'. Two lines match only if every part prints
            /// identically, and attribute order counts.
            /// </summary>
            private string GetRefundItemKey(PendingOrderItem item)
            {
                var sb = new StringBuilder();
                sb.Append(item.ProductUid).Append(";");
                sb.Append(item.SellPrice).Append(";");
                sb.Append(item.CustomerDiscount).Append(";");
                sb.Append(item.CustomerPrice).Append(";");
                sb.Append(item.Barcode).Append(";");
                sb.Append(item.PromotionComboGroupBatchNo).Append(";");
                sb.Append(item.PromotionComboGroupUid).Append(";");
                sb.Append(item.PromotionComboGroupSellPrice).Append(";");
                if (item.ProductAttributes != null)
                {
                    foreach (var attr in item.ProductAttributes)
                    {
                        sb.Append(attr.attributeValue).Append(";");
                        sb.Append(attr.packageUid).Append(";");
                        var qtyText = attr.quantity.ToString();
                        // Trailing zeros after a '.' are dropped, so 1.50 and 1.5 give the same
                        // text and 2.00 becomes 2.
                        sb.Append(qtyText.Contains(".") ? qtyText.TrimEnd('0').TrimEnd('.') : qtyText).Append(";");
                    }
                }

                return sb.ToString();
            }
        }
    }
}
