/*
 * Works out the received amount to show for each pending order. Bindings link orders to tickets,
 * and orders are grouped by ticket. Each group then gets amounts in one of three ways: a lone
 * order takes the whole ticket total, all-self-service-prepay groups show each order's own total,
 * and other groups split the ticket total by order-total ratio, with the last order taking the
 * rounding remainder. Allocated amounts then pass through SetReceivedAmount, which may subtract
 * coupon or payment amounts. Orders without a binding are listed separately and get no amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PosTouch
{
    /// <summary>
    /// 待结订单实收金额计算器。
    /// 支持同一账单下的多张待结订单，按订单总金额比例分配整张账单的实收金额。
    /// </summary>
    public static class PendingOrderReceivedAmountCalculator
    {
        /// <summary>
        /// 计算每张待结订单应展示的实收金额。
        /// </summary>
        /// <param name="orders">待结订单集合。</param>
        /// <param name="ticketBindings">订单与账单绑定关系，用于匹配账单金额。</param>
        /// <param name="coupons">已按账单结算的订单优惠券。</param>
        /// <param name="thirdCoupons">已按账单结算的第三方优惠券。</param>
        /// <param name="payments">已按账单结算的支付记录。</param>
        /// <returns>订单UID到实收金额的结果，缺少账单绑定的订单UID单独列出。</returns>
        public static PendingOrderReceivedAmountCalculationResult Calculate(
            IEnumerable<PendingOrderReceivedAmountOrder> orders,
            IEnumerable<PendingOrderReceivedAmountTicketBinding> ticketBindings,
            IEnumerable<PendingOrderReceivedAmountCoupon> coupons,
            IEnumerable<PendingOrderReceivedAmountThirdCoupon> thirdCoupons,
            IEnumerable<PendingOrderReceivedAmountPayment> payments)
        {
            // The result is created before any check, so empty input still returns non-null, empty
            // collections.
            PendingOrderReceivedAmountCalculationResult result = new PendingOrderReceivedAmountCalculationResult();
            // Null sequences become empty lists and null elements are dropped, so the lambdas
            // below can read members without null checks.
            List<PendingOrderReceivedAmountOrder> orderList = orders == null
                ? new List<PendingOrderReceivedAmountOrder>()
                : orders.Where(T => T != null).ToList();

            if (!orderList.Any())
            {
                return result;
            }

            List<PendingOrderReceivedAmountTicketBinding> bindingList = ticketBindings == null
                ? new List<PendingOrderReceivedAmountTicketBinding>()
                : ticketBindings.Where(T => T != null).ToList();
            List<PendingOrderReceivedAmountCoupon> couponList = coupons == null
                ? new List<PendingOrderReceivedAmountCoupon>()
                : coupons.Where(T => T != null).ToList();
            List<PendingOrderReceivedAmountThirdCoupon> thirdCouponList = thirdCoupons == null
                ? new List<PendingOrderReceivedAmountThirdCoupon>()
                : thirdCoupons.Where(T => T != null).ToList();
            List<PendingOrderReceivedAmountPayment> paymentList = payments == null
                ? new List<PendingOrderReceivedAmountPayment>()
                : payments.Where(T => T != null).ToList();

            // If one order has several bindings, GroupBy keeps source order, so the first binding
            // in the input wins.
            Dictionary<long, PendingOrderReceivedAmountTicketBinding> orderBindingMap = bindingList
                .GroupBy(T => T.OrderUid)
                .ToDictionary(T => T.Key, T => T.First());

            foreach (PendingOrderReceivedAmountOrder order in orderList)
            {
                if (!orderBindingMap.ContainsKey(order.Uid))
                {
                    result.MissingTicketOrderUids.Add(order.Uid);
                }
            }

            // Only bound orders are grouped, keyed by ticket UID, so orders sharing a ticket split
            // that ticket's total.
            List<IGrouping<long, PendingOrderReceivedAmountOrder>> groupList = orderList
                .Where(T => orderBindingMap.ContainsKey(T.Uid))
                .GroupBy(T => orderBindingMap[T.Uid].TicketUid)
                .ToList();

            foreach (IGrouping<long, PendingOrderReceivedAmountOrder> group in groupList)
            {
                // Sorting by creation time and then UID fixes the order, which decides who absorbs
                // the remainder in AssignReceivedAmounts and who gets the whole amount when totals
                // are not positive.
                List<PendingOrderReceivedAmountOrder> relatedOrders = group
                    .OrderBy(T => T.CreatedDateTime)
                    .ThenBy(T => T.Uid)
                    .ToList();

                if (!relatedOrders.Any())
                {
                    continue;
                }

                // The ticket total comes from the earliest order's binding; if bindings for one
                // ticket disagree, that binding's value is used.
                decimal ticketTotalAmount = orderBindingMap[relatedOrders.First().Uid].TicketTotalAmount;
                if (relatedOrders.Count == 1)
                {
                    // A single order receives the full ticket total, less any deduction
                    // SetReceivedAmount applies.
                    SetReceivedAmount(result, relatedOrders[0], ticketTotalAmount, couponList, thirdCouponList, paymentList);
                    continue;
                }

                // 所有订单都是自助预付订单时，直接展示各自订单自身金额。
                if (relatedOrders.All(T => T.IsSelfServicePrePayOrder))
                {
                    foreach (PendingOrderReceivedAmountOrder order in relatedOrders)
                    {
                        // These amounts bypass SetReceivedAmount, so no coupon or payment
                        // deduction is made.
                        result.ReceivedAmounts[order.Uid] = order.TotalAmount;
                    }
                    continue;
                }

                AssignReceivedAmounts(result, relatedOrders, ticketTotalAmount, couponList, thirdCouponList, paymentList);
            }

            return result;
        }

        /// <summary>
        /// 判断逗号分隔的挂单订单UID字符串中是否存在精确UID。
        /// 逐个匹配完整数字，避免 123 误匹配到 1234。
        /// </summary>
        public static bool ContainsExactHangOrderUid(string hangOrderTempUids, long orderUid)
        {
            // \d+ takes whole digit runs, so any non-digit separates UIDs; for "123,1234" and UID
            // 123 only the first run matches, while UID 12 matches neither. A null string yields
            // no matches and returns false.
            string uidText = orderUid.ToString();
            return Regex.Matches(hangOrderTempUids ?? string.Empty, @"\d+")
                .Cast<Match>()
                .Any(T => T.Value == uidText);
        }

        /// <summary>
        /// 判断UID集合中是否存在精确订单UID。
        /// </summary>
        public static bool ContainsExactHangOrderUid(IEnumerable<long> hangOrderTempUids, long orderUid)
        {
            // A null collection is treated as empty, giving false.
            return (hangOrderTempUids ?? Enumerable.Empty<long>()).Any(T => T == orderUid);
        }

        private static void AssignReceivedAmounts(
            PendingOrderReceivedAmountCalculationResult result,
            IList<PendingOrderReceivedAmountOrder> relatedOrders,
            decimal ticketTotalAmount,
            IList<PendingOrderReceivedAmountCoupon> coupons,
            IList<PendingOrderReceivedAmountThirdCoupon> thirdCoupons,
            IList<PendingOrderReceivedAmountPayment> payments)
        {
            if (relatedOrders == null || relatedOrders.Count == 0)
            {
                return;
            }

            // The sum of order totals is the denominator for each order's share.
            decimal orderTotalAmount = relatedOrders.Sum(T => T.TotalAmount);
            // A zero or negative sum cannot serve as a ratio base, so every order but the last
            // gets 0 directly, and the last takes the full ticket total through SetReceivedAmount.
            if (orderTotalAmount <= 0)
            {
                for (int index = 0; index < relatedOrders.Count - 1; index++)
                {
                    result.ReceivedAmounts[relatedOrders[index].Uid] = 0;
                }
                SetReceivedAmount(result, relatedOrders.Last(), ticketTotalAmount, coupons, thirdCoupons, payments);
                return;
            }

            // Running sum of the rounded shares already handed out, used to size the last order's
            // remainder.
            decimal allocatedBeforeLast = 0;
            for (int index = 0; index < relatedOrders.Count; index++)
            {
                PendingOrderReceivedAmountOrder order = relatedOrders[index];
                decimal allocatedAmount;
                if (index == relatedOrders.Count - 1)
                {
                    // The last order gets whatever is left, so the allocations add up exactly to
                    // the ticket total. With a ticket of 100 and three orders of 1 each, the first
                    // two get 33.33 each and the last gets 33.34.
                    allocatedAmount = ticketTotalAmount - allocatedBeforeLast;
                }
                else
                {
                    // Multiplying before dividing keeps decimal precision; the share is rounded to
                    // two places with midpoints away from zero.
                    allocatedAmount = decimal.Round(ticketTotalAmount * order.TotalAmount / orderTotalAmount, 2, MidpointRounding.AwayFromZero);
                    allocatedBeforeLast += allocatedAmount;
                }

                // Deductions are applied after allocation, so the final amounts for a ticket may
                // add up to less than its total.
                SetReceivedAmount(result, order, allocatedAmount, coupons, thirdCoupons, payments);
            }
        }

        private static void SetReceivedAmount(
            PendingOrderReceivedAmountCalculationResult result,
            PendingOrderReceivedAmountOrder order,
            decimal allocatedAmount,
            IList<PendingOrderReceivedAmountCoupon> coupons,
            IList<PendingOrderReceivedAmountThirdCoupon> thirdCoupons,
            IList<PendingOrderReceivedAmountPayment> payments)
        {
            if (result == null || order == null)
            {
                return;
            }

            //获取当前待结订单已经优惠/支付的金额
            PendingOrderReceivedAmountCoupon coupon = coupons.FirstOrDefault(T => T.OrderUid == order.Uid);
            // A coupon takes priority: only the first coupon for the order is used, and
            // third-party coupons and payments are then ignored.
            if (coupon != null)
            {
                result.ReceivedAmounts[order.Uid] = allocatedAmount - coupon.PaidAmount;
                return;
            }

            PendingOrderReceivedAmountThirdCoupon thirdCoupon = thirdCoupons.FirstOrDefault(T => T.OrderUid == order.Uid);
            if (thirdCoupon != null)
            {
                // Payments are subtracted only when a third-party coupon exists for the order;
                // every matching payment is summed, giving 0 if there are none.
                decimal paidAmount = payments.Where(T => T.OrderUid == order.Uid).Sum(T => T.Amount);
                result.ReceivedAmounts[order.Uid] = allocatedAmount - paidAmount;
                return;
            }

            // With no coupon of either kind, the allocated amount is stored unchanged.
            result.ReceivedAmounts[order.Uid] = allocatedAmount;
        }
    }

    /// <summary>
    /// 待结订单实收金额计算结果。
    /// </summary>
    public sealed class PendingOrderReceivedAmountCalculationResult
    {
        /// <summary>
        /// 订单UID到实收金额字典。
        /// </summary>
        public IDictionary<long, decimal> ReceivedAmounts { get; set; }

        /// <summary>
        /// 缺少账单绑定的订单UID，调用方可据此决定是否提示未找到账单。
        /// </summary>
        public IList<long> MissingTicketOrderUids { get; set; }

        /// <summary>
        /// Both collections start empty, so callers can read or add to them without null checks
        /// unless a setter replaces them.
        /// </summary>
        public PendingOrderReceivedAmountCalculationResult()
        {
            ReceivedAmounts = new Dictionary<long, decimal>();
            MissingTicketOrderUids = new List<long>();
        }
    }

    /// <summary>
    /// 参与实收金额计算的订单快照。
    /// </summary>
    public sealed class PendingOrderReceivedAmountOrder
    {
        public long Uid { get; set; }
        public decimal TotalAmount { get; set; }
        public DateTime CreatedDateTime { get; set; }
        /// <summary>
        /// When every order of a ticket has this set and there is more than one, each shows its own
        /// total instead of a share.
        /// </summary>
        public bool IsSelfServicePrePayOrder { get; set; }
    }

    /// <summary>
    /// 订单与账单的绑定关系快照。
    /// </summary>
    public sealed class PendingOrderReceivedAmountTicketBinding
    {
        public long OrderUid { get; set; }
        public long TicketUid { get; set; }
        /// <summary>
        /// Read only from the earliest related order's binding when a ticket's total is split.
        /// </summary>
        public decimal TicketTotalAmount { get; set; }
    }

    /// <summary>
    /// 已按账单结算的优惠券快照。
    /// </summary>
    public sealed class PendingOrderReceivedAmountCoupon
    {
        public long OrderUid { get; set; }
        /// <summary>
        /// Subtracted from the order's allocated amount when this coupon is the first found for the
        /// order.
        /// </summary>
        public decimal PaidAmount { get; set; }
    }

    /// <summary>
    /// 已按账单结算的第三方优惠券快照。
    /// </summary>
    public sealed class PendingOrderReceivedAmountThirdCoupon
    {
        /// <summary>
        /// Only the presence of a record for the order matters: it switches the deduction to the
        /// order's payment total.
        /// </summary>
        public long OrderUid { get; set; }
    }

    /// <summary>
    /// 已按账单结算的支付记录快照。
    /// </summary>
    public sealed class PendingOrderReceivedAmountPayment
    {
        public long OrderUid { get; set; }
        /// <summary>
        /// Summed over all records of an order and subtracted when that order has a third-party
        /// coupon.
        /// </summary>
        public decimal Amount { get; set; }
    }
}
