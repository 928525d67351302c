/*
 * Implements a minimum sell quantity rule for cart items. GetOrderedQuantity counts how much of a
 * product already sits in pending orders of a table group. MinSellQuantityRule uses that count and
 * the cart quantity to pick the default quantity to add and to check a new quantity.
 * MinSellQuantityContext carries these values on to MinSellQuantityAdditionalInfo.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class MinSellQuantityContext
    {
        public long ProductUid { get; set; }
        public string ProductName { get; set; }
        public decimal MinSellQuantity { get; set; }
        public decimal CartQuantity { get; set; }
        public decimal OrderedQuantity { get; set; }
        public bool IsRefund { get; set; }
    }

    /// <summary>
    /// 获取某商品在待下单中的已存在多少数量
    /// </summary>
    public static class MinSellQuantityPendingOrderCounter
    {
        /// <summary>
        /// Works in two passes: it takes the Uids of the group's table statuses that are Ordered or
        /// PartialPaid, then sums the non-deleted, positive lines for the product on those
        /// statuses. Example: a line of 2 on an Ordered status, 1.5 on a PartialPaid one and a
        /// deleted 3 give 3.5. Null collections and entries count as empty.
        /// </summary>
        public static decimal GetOrderedQuantity(
            long productUid,
            long tableStatusGroupUid,
            IEnumerable<TableStatus> tableStatuses,
            IEnumerable<PendingOrderExtend> pendingOrderExtends)
        {
            if (productUid <= 0 || tableStatusGroupUid <= 0) return 0;

            var statusUids = (tableStatuses ?? Enumerable.Empty<TableStatus>())
                .Where(o => o != null &&
                            o.GroupUid == tableStatusGroupUid &&
                            (o.Status == TableInStatus.Ordered || o.Status == TableInStatus.PartialPaid))
                .Select(o => o.Uid)
                .ToList();
            if (!statusUids.Any()) return 0;

            return (pendingOrderExtends ?? Enumerable.Empty<PendingOrderExtend>())
                .Where(o => o != null &&
                            o.Order != null &&
                            statusUids.Contains(o.Order.TableStatusUid))
                .SelectMany(o => o.Items ?? Enumerable.Empty<PendingOrderItem>())
                .Where(o => o != null &&
                            !o.Del &&
                            o.ProductUid == productUid &&
                            o.Quantity > 0)
                .Sum(o => o.Quantity);
        }
    }

    public static class MinSellQuantityRule
    {
        public static bool HasEffectiveMinSellQuantity(decimal? minSellQuantity)
        {
            // Null, 1 or less means no rule, so only minimums above 1 have effect.
            return minSellQuantity.GetValueOrDefault() > 1;
        }

        public static decimal GetDefaultAddQuantity(decimal? minSellQuantity, decimal cartQuantity, decimal orderedQuantity)
        {
            if (!HasEffectiveMinSellQuantity(minSellQuantity)) return 1;

            // 购物车和待下单合计大于0时，继续按普通商品+1处理。
            if (cartQuantity > 0 || orderedQuantity > 0) return 1;

            // With a minimum of 3 and nothing in the cart or pending orders, the first add is 3.
            // Once either holds any, each later add is 1.
            return minSellQuantity.Value;
        }

        public static bool ValidateQuantity(decimal? minSellQuantity, decimal newQuantity, string productName, bool isRefund, out string msg)
        {
            // Refunds, removals (zero or less), products without a rule and quantities at or above
            // the minimum pass with an empty message. With a minimum of 3, a new quantity of 2
            // fails.
            if (isRefund || newQuantity <= 0 || !HasEffectiveMinSellQuantity(minSellQuantity) || newQuantity >= minSellQuantity.Value)
            {
                msg = string.Empty;
                return true;
            }

            msg = $"【{productName}】的起售量为{FormatQuantity(minSellQuantity.Value)}";
            return false;
        }

        public static string FormatQuantity(decimal quantity)
        {
            // Uses invariant culture and up to three decimals: 3.000 gives "3", 2.5 gives "2.5"
            // and 1.23456 gives "1.235".
            return quantity.ToString("0.###", CultureInfo.InvariantCulture);
        }
    }
}
