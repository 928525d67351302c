namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;

    /// <summary>
    /// The hand-over (shift) report of one cashier, as ReportServices.GetHandOverReport builds it from the
    /// shift's orders, payment rows (the cash float among them) and discount lines, and as
    /// CashierHandOverReport stores it as JSON. Each section is a HandOverReportPackage:
    /// - a row counts unless it is reversed (Reversed, ReversedForRefund) or in a state the report does
    ///   not know (e.g. the 99 rows that list sent tickets a second time); a refund counts negative;
    /// - sales: the counted orders per kind, held orders apart; payments: the counted payment rows per
    ///   pay method, the float apart; cash due: the cash (pay method 1) rows per kind, float included;
    /// - held orders: the open ones and the paid tickets that had been held; refunds and reversals are
    ///   listed in sections of their own; promotions: the discount given per discount type.
    /// </summary>
    public class HandOverReport
    {
        private const int CashPayMethodCode = 1;

        [JsonConstructor]
        private HandOverReport()
        {
        }

        public HandOverReport(IEnumerable<ReportOrder> reportOrders, IEnumerable<ReportOrderPaymentHistoryItem> payments, IEnumerable<PayMethodSwitch> payMethods, IEnumerable<TicketItemDiscountHistory> promotions)
        {
            var orders = (reportOrders ?? Enumerable.Empty<ReportOrder>()).ToList();
            var paymentRows = (payments ?? Enumerable.Empty<ReportOrderPaymentHistoryItem>()).ToList();
            var methods = (payMethods ?? Enumerable.Empty<PayMethodSwitch>()).ToList();

            DataSaleStatistics = CreatePackage("销售数据", HandOverReportSumPolicy.Resolve(null, HandoverStaticsBigType.DataSaleAmount),
                orders.Where(o => o.OrderType != ReportOrderType.HangOrder && IsCounted(o.OrderState)).OrderBy(o => o.OrderType.GetOrderNumber()),
                o => GetCaption(o.OrderType), o => GetSignedAmount(o.OrderState, o.OrderAmount));

            PaymentStatistics = CreatePackage("支付统计", HandOverReportSumPolicy.Resolve(null, HandoverStaticsBigType.Payment),
                paymentRows.Where(o => o.OrderType != ReportOrderType.RevolvingAmount && IsCounted(o.OrderState)),
                o => GetPayMethodCaption(o, methods), o => GetSignedAmount(o.OrderState, o.PayAmount));

            TotalCashAmountStatistics = CreatePackage("应有现金", HandOverReportSumPolicy.Resolve(null, HandoverStaticsBigType.TotalCashAmount),
                paymentRows.Where(o => o.PayMethodCode == CashPayMethodCode && IsCounted(o.OrderState)).OrderBy(o => o.OrderType.GetOrderNumber()),
                o => GetCaption(o.OrderType), o => GetSignedAmount(o.OrderState, o.PayAmount));

            HangOrderStatistics = new HandOverReportPackage("挂单统计".Localize(), HandOverReportSumPolicy.Resolve(null, HandoverStaticsBigType.HangOrder));
            var unpaid = orders.Where(o => o.OrderType == ReportOrderType.HangOrder).ToList();
            HangOrderStatistics.Add(CreateItem("未结挂单".Localize(), unpaid.Sum(o => o.OrderAmount), unpaid.Count));
            var paid = orders.OfType<ReportTicket>().Where(o => o.IsHangOrder && IsCounted(o.OrderState)).ToList();
            HangOrderStatistics.Add(CreateItem("已结挂单".Localize(), paid.Sum(o => GetSignedAmount(o.OrderState, o.OrderAmount)), paid.Count));

            OrderRefundStatistics = CreatePackage("退货统计", false,
                orders.Where(o => o.OrderState == ReportOrderState.Refund),
                o => GetCaption(o.OrderType), o => GetSignedAmount(o.OrderState, o.OrderAmount));

            OrderReversedStatistics = CreatePackage("反结账统计", false,
                orders.Where(o => o.OrderState == ReportOrderState.Reversed || o.OrderState == ReportOrderState.ReversedForRefund),
                o => GetCaption(o.OrderType), o => o.OrderAmount);

            PromotionStatistics = new HandOverReportPromotionPackage("优惠统计".Localize(), HandOverReportSumPolicy.Resolve(null, HandoverStaticsBigType.Promotion));
            foreach (var group in (promotions ?? Enumerable.Empty<TicketItemDiscountHistory>()).GroupBy(o => o.discountType))
            {
                var discountAmount = group.Sum(o => o.discountAmount ?? decimal.Zero);
                var caption = group.Select(o => o.discountName).FirstOrDefault(o => !string.IsNullOrEmpty(o)) ?? group.Key;
                PromotionStatistics.Add(new HandOverReportPromotionItem(group.Key, caption, discountAmount, group.Select(o => o.TicketItemUId).Distinct().Count()));
                PromotionStatistics.DiscountAmount += discountAmount;
            }
        }

        public long CashierUId { get; set; }

        public DateTime LoginTime { get; set; }

        public DateTime LogoutTime { get; set; }

        public CashierResult CashierResult { get; set; }

        /// <summary>
        /// The hand-over number; stored apart from the report (CashierHandOverReport.Number).
        /// </summary>
        public string Number { get; set; }

        public HandOverReportPackage DataSaleStatistics { get; set; }

        public HandOverReportPackage PaymentStatistics { get; set; }

        public HandOverReportPackage TotalCashAmountStatistics { get; set; }

        public HandOverReportPackage HangOrderStatistics { get; set; }

        public HandOverReportPackage OrderRefundStatistics { get; set; }

        public HandOverReportPackage OrderReversedStatistics { get; set; }

        public HandOverReportPromotionPackage PromotionStatistics { get; set; }

        /// <summary>
        /// Rows reversed within the shift are not counted, nor rows whose state ReportOrderState does
        /// not name.
        /// </summary>
        private static bool IsCounted(ReportOrderState state)
        {
            return Enum.IsDefined(typeof(ReportOrderState), state)
                && state != ReportOrderState.Group
                && state != ReportOrderState.Reversed
                && state != ReportOrderState.ReversedForRefund;
        }

        /// <summary>
        /// A refund (or an expense) takes money out whatever sign it was saved with.
        /// </summary>
        private static decimal GetSignedAmount(ReportOrderState state, decimal amount)
        {
            return state == ReportOrderState.Refund || state == ReportOrderState.Expenses ? -Math.Abs(amount) : amount;
        }

        private static HandOverReportPackage CreatePackage<T>(string caption, bool isShowSum, IEnumerable<T> rows, Func<T, string> getCaption, Func<T, decimal> getAmount)
        {
            var package = new HandOverReportPackage(caption.Localize(), isShowSum);
            foreach (var group in rows.GroupBy(getCaption))
            {
                package.Add(CreateItem(group.Key, group.Sum(getAmount), group.Count()));
            }
            return package;
        }

        private static HandOverReportItem CreateItem(string caption, decimal amount, decimal count)
        {
            return new HandOverReportItem(amount < decimal.Zero ? -1 : 1, caption, Math.Abs(amount), count);
        }

        /// <summary>
        /// The shown name of the pay method with the row's code, else the name the row was saved with.
        /// </summary>
        private static string GetPayMethodCaption(ReportOrderPaymentHistoryItem row, IEnumerable<PayMethodSwitch> payMethods)
        {
            var method = payMethods.FirstOrDefault(o => o.PayMethodCode == row.PayMethodCode);
            return method?.ShowName ?? method?.PayMethod ?? row.PayMethod ?? row.PayMethodCode.ToString();
        }

        private static string GetCaption(ReportOrderType orderType)
        {
            switch (orderType)
            {
                case ReportOrderType.StoreTicket:
                case ReportOrderType.NetwrokTicket:
                case ReportOrderType.AppointmentTicket:
                    return "商品销售".Localize();
                case ReportOrderType.Recharge:
                    return "会员充值".Localize();
                case ReportOrderType.GiftPackageSaleOrder:
                    return "礼包销售".Localize();
                case ReportOrderType.HangOrder:
                    return "挂单".Localize();
                case ReportOrderType.Appointment:
                    return "预约金额".Localize();
                case ReportOrderType.PassProductSale:
                    return "计次销售".Localize();
                case ReportOrderType.PrepaidCardSale:
                    return "预付卡销售".Localize();
                case ReportOrderType.IncomeExpenses:
                    return "收入支出".Localize();
                case ReportOrderType.RevolvingAmount:
                    return "备用金".Localize();
                case ReportOrderType.CustomerPayUpgradeCategory:
                    return "会员续卡".Localize();
                case ReportOrderType.CouponSale:
                    return "优惠券销售".Localize();
                default:
                    return orderType.ToString();
            }
        }
    }
}
