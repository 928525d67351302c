/*
 * Builds the data for a printed day-end settlement summary. It supplies header fields for the
 * period, device, shop and cashier, plus many list sections, each covering one statistics
 * category. Every list method calls CombineItemList with its own category key. CombineItemList
 * reads StaticsDataDic, turns each sub-statistic into a DailySummaryItemTemp row, and adds a total
 * row when the category total is positive. DailySummaryItemTemp then builds the count text and
 * amount text that each row shows.
 */
using PeltaLin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using PeltaLin.Domain.Objects;
using System.Data.Common;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    internal partial class DailySummaryTemp:BaseTemp
    {
        /// <summary>
        /// The start and end of the settlement period. Besides being printed directly, both feed
        /// BusinessDate and DailySummaryTime, so they must be set before those are read.
        /// </summary>
        [TemplateField("开始时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime StartDateTime { get; set; }
        [TemplateField("结束时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime EndDateTime { get; set; }
        [TemplateField("日结单号")]
        public string Number { get; set; }
        /// <summary>
        /// Device, shop and cashier fields are not stored. Each get reads the current client,
        /// security or cashier context, so they reflect whatever is current when the template reads
        /// them.
        /// </summary>
        [TemplateField("设备名")]
        public string DeviceNo
        {
            get
            {
                return PosClientContext.DeviceName;
            }
        }
        [TemplateField("店名")]
        public string ShopName
        {
            get
            {
                return SecurityContext.Account.Company;
            }
        }
        [TemplateField("营业日")]
        public string BusinessDate {
            get
            {
                var startDateString = StartDateTime.ToString("yyyy-MM-dd");
                var endDateString = EndDateTime.ToString("yyyy-MM-dd");
                // Only the date parts are compared. A period inside one calendar day prints that
                // day once. A period that crosses midnight prints both days joined by a tilde.
                if (startDateString.Equals(endDateString))
                {
                    return startDateString;
                }
                return startDateString + " ～ " + endDateString;
            }
        }
        /// <summary>
        /// 日结时间
        /// </summary>
        [TemplateField("日结时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public string DailySummaryTime {
            get
            {
                // The value starts with a space. The end time goes on its own line after a CRLF
                // and eight spaces before the tilde, so the two timestamps print as two lines.
                return " " + StartDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n        ～" + EndDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
        [TemplateField("收银员姓名")]
        public string CashierName {
            get
            {
                // The null-conditional makes the field null instead of throwing when no cashier is
                // current; the job number below behaves the same way.
                return Cashier.Current?.Name;
            }
        }
        [TemplateField("收银员工号")]
        public string CashierNumber {
            get
            {
                return Cashier.Current?.JobNumber;
            }
        }
        /// <summary>
        /// Holds the statistics for each category. It must be assigned before any list method runs,
        /// because CombineItemList calls ContainsKey on it directly.
        /// </summary>
        public Dictionary<DailySettleStaticsBigType, DailySummariesStaticsData> StaticsDataDic { get; set; }
        /// <summary>
        /// A hook that lets a caller adjust each row after CombineItemList has filled in its
        /// default caption, count and amount.
        /// </summary>
        private delegate void FuncChangeItemTemp(DailySummariesSubStaticsData reportItem, DailySummaryItemTemp DailySummaryItemTemp);
        /// <summary>
        /// Builds the rows for one category. It returns an empty list when the category key is
        /// absent, when its value is null, or when it has no sub-statistics, so that section prints
        /// no rows. Otherwise it returns one row per sub-statistic, in source order, and optionally
        /// a total row.
        /// </summary>
        private List<DailySummaryItemTemp> CombineItemList(DailySettleStaticsBigType bigType, FuncChangeItemTemp changeItemTempFunc = null)
        {
            var retData = new List<DailySummaryItemTemp>();
            if (!StaticsDataDic.ContainsKey(bigType))
                return retData;

            DailySummariesStaticsData staticsData = StaticsDataDic[bigType];
            // If a key maps to a null value, the null-conditional yields null here, so the method
            // returns empty instead of throwing. In that case no total row is added even if a
            // total exists.
            List<DailySummariesSubStaticsData> statisticData = staticsData?.subTypeStatisticData;
            if (statisticData == null || statisticData.Count() == 0)
                return retData;

            foreach (var item in statisticData)
            {
                // A null amount prints as 0.00 through the N2 format, which uses two decimals and
                // group separators. For example, 1234.5 becomes 1,234.50 under a culture that
                // groups with commas.
                var currentTemp = new DailySummaryItemTemp
                {
                    Caption = item.name,
                    OrderAmount = $"{item.amount ?? 0:N2}",
                    OrderCount = item.numbers.ToString()
                };

                // On-duty salesperson performance rows count people rather than orders: the unit
                // becomes 人 and the amount cell is left blank.
                if (item.type == (int?)SettleSubType.P_Salesman_subPerformanceOnDuty)
                {
                    currentTemp.OrderUnitName = "人";
                    currentTemp.OrderAmount = null;
                }

                // Normal salesperson performance with no amount shows a blank cell instead of the
                // 0.00 that other rows would get.
                if (item.type == (int?)SettleSubType.P_Salesman_subPerformanceNormal && item.amount == null)
                {
                    currentTemp.OrderAmount = null;
                }

                // The hook runs after all the defaults and special cases, so anything it sets
                // overrides them.
                changeItemTempFunc?.Invoke(item, currentTemp);
                retData.Add(currentTemp);
            }

            // totalAmount is nullable, and the comparison is false for null, zero and negative
            // values, so no total row appears then. For a total of 250, the row shows the
            // localized 合计 label followed by a colon in the count column and 250.00 as the amount.
            // The unit is set to an empty string so no default unit is appended after the label.
            if (staticsData.totalAmount > 0)
            {
                var tempTotal = new DailySummaryItemTemp
                {
                    OrderCount = "合计".Localize() + ":",
                    OrderAmount = $"{staticsData.totalAmount ?? 0:N2}",
                    OrderUnitName = string.Empty,
                };
                retData.Add(tempTotal);
            }

            return retData;
        }

        /// <summary>
        /// Each list method ignores both arguments and maps its caption to one category. Every call
        /// builds a fresh list from the current StaticsDataDic.
        /// </summary>
        [TemplateList("营业总览")]
        public List<DailySummaryItemTemp> FormatDataSale(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.BusinessOverview);
        }

        /// <summary>
        /// Two captions are bound to this one method, so both sections print identical rows from
        /// the payment summary category.
        /// </summary>
        [TemplateList("支付汇总统计")]
        [TemplateList("支付汇总明细")]
        public List<DailySummaryItemTemp> FormatPayment(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.PaymentSummaryStatistics);
        }

        [TemplateList("销售支付明细")]
        public List<DailySummaryItemTemp> FormatPaymentForSales(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.SalesPaymentDetails);
        }

        [TemplateList("充值支付明细")]
        public List<DailySummaryItemTemp> FormatPaymentForRecharge(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.RechargePaymentDetails);
        }

        [TemplateList("外卖统计")]
        public List<DailySummaryItemTemp> FormatTakeaway(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.TakeawayStatistics);
        }

        [TemplateList("美团团购券统计")]
        public List<DailySummaryItemTemp> FormatMeituanGroupBuy(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.MeituanGroupBuyStatistics);
        }

        [TemplateList("抖音团购券统计")]
        public List<DailySummaryItemTemp> FormatObbevanGroupBuy(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.ObbevanGroupBuyStatistics);
        }

        [TemplateList("快手团购券统计")]
        public List<DailySummaryItemTemp> FormatKuaishouGroupBuy(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.KuaishouGroupBuyStatistics);
        }

        [TemplateList("京东团购券统计")]
        public List<DailySummaryItemTemp> FormatJingdongGroupBuy(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.JingdongGroupBuyStatistics);
        }

        [TemplateList("优惠统计")]
        public List<DailySummaryItemTemp> FormatDiscount(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.DiscountStatistics);
        }

        [TemplateList("预定金支付明细")]
        public List<DailySummaryItemTemp> FormatAppointmentPayment(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.AppointmentPaymentDetails);
        }

        [TemplateList("次卡销售支付明细")]
        public List<DailySummaryItemTemp> FormatPassProductSales(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.PassProductSalesDetails);
        }

        [TemplateList("预付卡销售支付明细")]
        public List<DailySummaryItemTemp> FormatPrepaidCardSales(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.PrepaidCardSalesDetails);
        }

        [TemplateList("权益卡销售支付明细")]
        public List<DailySummaryItemTemp> FormatCashPrivilegeCard(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.CashPrivilegeCardDetails);
        }

        [TemplateList("购物卡销售支付明细")]
        public List<DailySummaryItemTemp> FormatShoppingCardSales(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.ShoppingCardSalesDetails);
        }

        [TemplateList("礼品包销售支付明细")]
        public List<DailySummaryItemTemp> FormatGiftPackageSales(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.GiftPackageSalesDetails);
        }

        [TemplateList("会员付费升级支付明细")]
        public List<DailySummaryItemTemp> FormatCustomerPayUpgrade(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.CustomerPayUpgradeDetails);
        }

        [TemplateList("优惠券销售支付明细")]
        public List<DailySummaryItemTemp> FormatPromotionCoupon(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.PromotionCouponSalesDetails);
        }
        [TemplateList("门店收支支付明细")]
        public List<DailySummaryItemTemp> FormatStoreIncome(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.StoreIncomeAndExpenseDetails);
        }
        [TemplateList("团购券统计")]
        public List<DailySummaryItemTemp> FormatGroupBuyCouponStatistics(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.GroupBuyCouponStatistics);
        }
        [TemplateList("净销售额统计明细")]
        public List<DailySummaryItemTemp> FormatNetSalesAmountDetails(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.NetSalesAmountDetails);
        }
        /// <summary>
        /// This method and the two after it are each bound to a plain caption and a per-person
        /// caption. Both captions read the same category, so both sections print the same rows.
        /// </summary>
        [TemplateList("挂账支付明细")]
        [TemplateList("挂账支付明细(按挂账人)")]
        public List<DailySummaryItemTemp> FormatChargePaymentDetails(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.ChargePaymentDetails);
        }
        [TemplateList("挂账还款明细")]
        [TemplateList("挂账还款明细(按挂账人)")]
        public List<DailySummaryItemTemp> FormatChargeRepaymentDetails(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.ChargeRepaymentDetails);
        }
        [TemplateList("挂账充值明细")]
        [TemplateList("挂账充值明细(按挂账人)")]
        public List<DailySummaryItemTemp> FormatChargeRechargeDetails(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.ChargeRechargeDetails);
        }
        /// <summary>
        /// The principal/bonus recharge and stored-value consumption sections go through the same
        /// row building as all the others; they get no special formatting here.
        /// </summary>
        [TemplateList("充值统计（按本金赠金）")]
        public List<DailySummaryItemTemp> FormatRechargePrincipalBonusStatistics(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.RechargePrincipalBonusStatistics);
        }

        [TemplateList("储值消费统计（按本金赠金）")]
        public List<DailySummaryItemTemp> FormatCustomerBalanceConsumePrincipalBonusStatistics(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.CustomerBalanceConsumePrincipalBonusStatistics);
        }

        [TemplateList("敏感操作")]
        public List<DailySummaryItemTemp> FormatSensitiveOperation(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.SensitiveOperationStatistics);
        }

        [TemplateList("单据统计（按销售类型）")]
        public List<DailySummaryItemTemp> FormatTicketStatisticsBySaleType(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(DailySettleStaticsBigType.TicketStatisticsBySaleType);
        }
    }

    /// <summary>
    /// A single printed row of a list section. Count and amount are stored as ready-made strings,
    /// so any formatting is already done by the time the row is built.
    /// </summary>
    public class DailySummaryItemTemp
    {
        [TemplateField("项目")]
        public string Caption { get; set; }

        [TemplateField("数量")]
        public string FormatOrderCount()
        {
            // A null or empty count yields a blank cell and no unit. Otherwise the unit is
            // appended: OrderUnitName if it is non-null, else the localized 单. For example, count
            // 3 with no unit set prints 3单, and with 人 it prints 3人. An empty-string unit, as on
            // the total row, appends nothing.
            if (string.IsNullOrEmpty(OrderCount))
            {
                return string.Empty;
            }

            return OrderCount + (OrderUnitName ?? "单".Localize());
        }

        [TemplateField("金额")]
        public string FormatOrderAmount()
        {
            // The amount is returned as stored, so rows whose amount was cleared print an empty
            // cell.
            return OrderAmount;
        }

        /// <summary>
        /// Null means the default unit is appended; an empty string means no unit is appended at
        /// all.
        /// </summary>
        public string OrderUnitName { get; set; }

        public string OrderCount { get; set; }

        public string OrderAmount { get; set; }
    }
}
