/*
 * Holds the settlement page choices remembered for a preorder (tag UIDs, sale guiders, points,
 * discount, reduction, request-order amount, LineUp) and maps them to and from PaymentSnapshot
 * items. FromTicket takes, for each PaymentSnapshotType, the item with the highest ExecutionOrder
 * from ticket.PaymentSnapshot, and keeps a value only if it passes a threshold. ToPaymentSnapshot
 * writes items back in a fixed order with rising ExecutionOrder. Both directions, and HasAnyValue,
 * use the same thresholds: non-empty lists, UsePoint above 0, Discount below 100, and the other
 * amounts above 0. Each direction returns null rather than an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 结算页面本地记忆数据（用于Preorder记忆）
    /// 为了避免改动数据库，采用PaymentSnapshot方式存储：
    /// - SelectedTagUIds: List&lt;long&gt; -> PaymentSnapshotType.会员标签选用
    /// - SaleGuiders: List&lt;SaleGuider&gt; -> PaymentSnapshotType.开单人信息
    /// - Discount/ReductionAmount/RequestOrderAmount -> 现有折扣/抹零/自主点餐金额快照
    /// - UsePoint/UsePointExchangeMoney: Dictionary(&quot;UsePoint&quot; -> decimal, &quot;UsePointExchangeMoney&quot; -> bool) -> PaymentSnapshotType.记忆积分（用于积分记忆）
    /// </summary>
    [Serializable]
    public class PaymentPageMemory
    {
        public int Version { get; set; } = 1;

        /// <summary>
        /// 会员标签选用（UID 列表）
        /// </summary>
        public List<long> SelectedTagUIds { get; set; }

        /// <summary>
        /// 开单人信息知道列表
        /// </summary>
        public List<SaleGuider> SaleGuiders { get; set; }

        /// <summary>
        /// 积分使用数量（大于0表示已使用积分）
        /// </summary>
        public decimal? UsePoint { get; set; }

        /// <summary>
        /// 积分是否抵扣金额
        /// </summary>
        public bool? UsePointExchangeMoney { get; set; }

        /// <summary>
        /// 折扣（小于100表示已应用折扣）
        /// </summary>
        public decimal? Discount { get; set; }

        /// <summary>
        /// 抹零金额（大于0表示有值）
        /// </summary>
        public decimal? ReductionAmount { get; set; }

        /// <summary>
        /// 自主点餐金额（大于0表示有值）
        /// </summary>
        public decimal? RequestOrderAmount { get; set; }

        /// <summary>
        /// Filled only from ticket.LineUp in FromTicket and counted by HasAnyValue.
        /// ToPaymentSnapshot does not write it, so it is not carried through a snapshot.
        /// </summary>
        public string LineUp { get; set; }

        /// <summary>
        /// 从挂单的快照里（PaymentSnapshot and PendingOrderPaymentSnapshot）提取结算页记忆，构建一个 PaymentPageMemory
        /// </summary>
        public static PaymentPageMemory FromTicket(V_Ticket ticket)
        {
            // A null ticket gives null, the same result as a ticket with nothing worth
            // remembering.
            if (ticket == null)
            {
                return null;
            }

            var memory = new PaymentPageMemory();

            if (!string.IsNullOrEmpty(ticket.LineUp))
            {
                memory.LineUp = ticket.LineUp;
            }

            // With no PaymentSnapshot or no items, only LineUp can make the result non-null.
            var snapshotItems = ticket.PaymentSnapshot?.SnapshotItems;
            if (snapshotItems != null && snapshotItems.Any())
            {
                // The as-casts give null when the stored content is not exactly this type, so a
                // mismatched item is ignored instead of throwing.
                var tagUIds = GetLastContent(snapshotItems, PaymentSnapshotType.会员标签选用) as List<long>;
                if (tagUIds != null && tagUIds.Any())
                {
                    memory.SelectedTagUIds = tagUIds;
                }

                var guiders = GetLastContent(snapshotItems, PaymentSnapshotType.开单人信息) as List<SaleGuider>;
                if (guiders != null && guiders.Any())
                {
                    memory.SaleGuiders = guiders;
                }

                // 积分记忆（字典：UsePoint/UsePointExchangeMoney）
                var pointDict = GetLastContent(snapshotItems, PaymentSnapshotType.记忆积分) as Dictionary<string, object>;
                // UsePoint and the exchange flag are read independently. A flag without a positive
                // UsePoint is set, but HasAnyValue ignores it, so such a memory on its own still
                // returns null.
                if (pointDict != null)
                {
                    if (pointDict.TryGetValue("UsePoint", out var pointObj))
                    {
                        var point = ConvertToDecimalOrNull(pointObj);
                        // Zero or negative points are dropped: UsePoint 0 leaves the property
                        // null, while 120 is kept.
                        if (point.HasValue && point.Value > 0)
                        {
                            memory.UsePoint = point.Value;
                        }
                    }

                    if (pointDict.TryGetValue("UsePointExchangeMoney", out var exchObj))
                    {
                        var exch = ConvertToBoolOrNull(exchObj);
                        if (exch.HasValue)
                        {
                            memory.UsePointExchangeMoney = exch.Value;
                        }
                    }
                }
                // 折扣/抹零/自主点餐

                // 折扣：toicket的返回是string
                var discountObj = GetLastContent(snapshotItems, PaymentSnapshotType.折扣);
                // ConvertToDecimalOrNull accepts numeric types or a numeric string, so a discount
                // stored as "95" becomes 95 and is kept. A value of 100 or above is dropped, while
                // 0 still passes the check.
                var discount = ConvertToDecimalOrNull(discountObj);
                if (discount.HasValue && discount.Value < 100)
                {
                    memory.Discount = discount.Value;
                }

                // 抹零
                var reductionObj = GetLastContent(snapshotItems, PaymentSnapshotType.抹零);
                var reduction = ConvertToDecimalOrNull(reductionObj);
                if (reduction.HasValue && reduction.Value > 0)
                {
                    memory.ReductionAmount = reduction.Value;
                }

                // 自主点餐
                var requestOrderObj = GetLastContent(snapshotItems, PaymentSnapshotType.自主点餐金额);
                var requestOrder = ConvertToDecimalOrNull(requestOrderObj);
                if (requestOrder.HasValue && requestOrder.Value > 0)
                {
                    memory.RequestOrderAmount = requestOrder.Value;
                }
            }

            return memory.HasAnyValue() ? memory : null;
        }

        /// <summary>
        /// 将结算页本地记忆数据转换为PaymentSnapshot，使用PaymentSnapshotType枚举
        /// </summary>
        public PaymentSnapshot ToPaymentSnapshot()
        {
            // The counter rises with each added item, so items get 0, 1, 2, ... in write order:
            // tags, guiders, points, then one amount. With only tags and a discount set, they get
            // 0 and 1.
            int executionOrder = 0;
            var snapshot = new PaymentSnapshot();

            if (SelectedTagUIds != null && SelectedTagUIds.Any())
            {
                // ToList copies the list, so later changes to SelectedTagUIds do not alter the
                // item already in the snapshot.
                snapshot.AddSnapshotItem(new PaymentSnapshotItem<List<long>>(PaymentSnapshotType.会员标签选用, executionOrder++, SelectedTagUIds.ToList()));
            }

            if (SaleGuiders != null && SaleGuiders.Any())
            {
                snapshot.AddSnapshotItem(new PaymentSnapshotItem<List<SaleGuider>>(PaymentSnapshotType.开单人信息, executionOrder++, SaleGuiders.ToList()));
            }

            // 积分字典（仅当有积分值时）
            if (UsePoint.HasValue && UsePoint.Value > 0)
            {
                // A null exchange flag is stored as false, so the dictionary always carries both
                // keys that FromTicket looks up.
                var pointDict = new Dictionary<string, object>
                {
                    ["UsePoint"] = UsePoint.Value,
                    ["UsePointExchangeMoney"] = UsePointExchangeMoney ?? false
                };
                snapshot.AddSnapshotItem(new PaymentSnapshotItem<Dictionary<string, object>>(PaymentSnapshotType.记忆积分, executionOrder++, pointDict));
            }
            // 优先级：折扣 < 抹零 < 自主点餐（假设每次只会有一种记忆被真正使用）
            if (this.Discount.HasValue && this.Discount.Value < 100)
            {
                // The else-if chain writes at most one amount item: Discount if below 100,
                // otherwise a positive ReductionAmount, otherwise a positive RequestOrderAmount.
                // With Discount 90 and ReductionAmount 5, only the discount item is written.
                snapshot.AddSnapshotItem(new PaymentSnapshotItem<decimal>(PaymentSnapshotType.折扣, executionOrder++, Discount.Value));
            }
            else if (ReductionAmount.HasValue && ReductionAmount.Value > decimal.Zero)
            {
                snapshot.AddSnapshotItem(new PaymentSnapshotItem<decimal>(PaymentSnapshotType.抹零, executionOrder++, ReductionAmount.Value));
            }
            else if (RequestOrderAmount.HasValue && RequestOrderAmount.Value > decimal.Zero)
            {
                snapshot.AddSnapshotItem(new PaymentSnapshotItem<decimal>(PaymentSnapshotType.自主点餐金额, executionOrder++, RequestOrderAmount.Value));
            }

            // Returns null instead of an empty snapshot when no field passed its check.
            if (snapshot.SnapshotItems == null || snapshot.SnapshotItems.Count == 0)
            {
                return null;
            }

            return snapshot;
        }

        /// <summary>
        /// 根据类型获取最后执行的内容
        /// </summary>
        private static object GetLastContent(IEnumerable<PaymentSnapshotItem> snapshotItems, PaymentSnapshotType type)
        {
            if (snapshotItems == null)
            {
                return null;
            }

            // FirstOrDefault 返回的是 PaymentSnapshotItem（非泛型），需要先判空再安全地取出非泛型的 Content
            var item = snapshotItems
                .Where(o => o != null && o.PaymentSnapshotType == type)
                .OrderByDescending(o => o.ExecutionOrder)
                .FirstOrDefault();

            // Null entries and other types are filtered out, and the highest ExecutionOrder wins.
            // OrderByDescending is stable, so among equal orders the earliest item in the sequence
            // is returned.
            return item != null
                ? item.GetContent()
                : null;
        }

        /// <summary>
        /// UsePointExchangeMoney alone does not count as a value here.
        /// </summary>
        private bool HasAnyValue()
        {
            if (!string.IsNullOrEmpty(LineUp)) return true;
            if (SelectedTagUIds != null && SelectedTagUIds.Any()) return true;
            if (SaleGuiders != null && SaleGuiders.Any()) return true;
            if (UsePoint.HasValue && UsePoint.Value > 0) return true;
            if ((Discount.HasValue && Discount.Value < 100)
                || (ReductionAmount.HasValue && ReductionAmount.Value > decimal.Zero)
                || (RequestOrderAmount.HasValue && RequestOrderAmount.Value > decimal.Zero))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null for null input or for anything Convert.ToDecimal rejects, such as a
        /// non-numeric string or a non-IConvertible object, so a bad snapshot value is skipped
        /// instead of thrown. Strings are parsed with the current culture.
        /// </summary>
        private static decimal? ConvertToDecimalOrNull(object value)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                return Convert.ToDecimal(value);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Convert.ToBoolean accepts bools, numbers (non-zero is true) or "True"/"False" in any
        /// case. Anything else it rejects becomes null.
        /// </summary>
        private static bool? ConvertToBoolOrNull(object value)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                return Convert.ToBoolean(value);
            }
            catch
            {
                return null;
            }
        }
    }
}
