/*
 * Decides whether a handover report shows a total row, and builds that row. Resolve uses the
 * configured switch when it is present; otherwise the total row is on only for the sales amount
 * and total cash amount types. The CreateTotalItem overloads chain down to the three-argument
 * form. That form returns null when there is no package or the switch is off, and otherwise takes
 * the override amount or GetTotalAmount. GetTotalAmount uses the discount total for promotion
 * packages and the package's flagged order sum for all other packages.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 交班报表数据合计口径
    /// </summary>
    public static class HandOverReportSumPolicy
    {
        /// <summary>
        /// 解析数据合计开关
        /// </summary>
        /// <param name="configuredValue">参数配置中的 isShowSum 值</param>
        /// <param name="bigType">报表数据类型</param>
        /// <returns>是否展示数据合计</returns>
        public static bool Resolve(bool? configuredValue, HandoverStaticsBigType bigType)
        {
            // An explicit false hides the total even for the two types that would otherwise show
            // it.
            if (configuredValue.HasValue)
                return configuredValue.Value;

            return bigType == HandoverStaticsBigType.DataSaleAmount ||
                   bigType == HandoverStaticsBigType.TotalCashAmount;
        }

        /// <summary>
        /// 创建交班报表合计行
        /// </summary>
        /// <param name="package">交班报表数据包</param>
        /// <returns>合计行；不需要展示合计时返回 null</returns>
        public static HandOverReportItem CreateTotalItem(HandOverReportPackage package)
        {
            // A null package passes false here, and the final overload returns null for it anyway.
            return CreateTotalItem(package, package != null && package.IsShowSum);
        }

        /// <summary>
        /// 使用明确的展示开关创建交班报表合计行
        /// </summary>
        /// <param name="package">交班报表数据包</param>
        /// <param name="isShowSum">是否展示合计</param>
        /// <returns>合计行；不需要展示合计时返回 null</returns>
        public static HandOverReportItem CreateTotalItem(HandOverReportPackage package, bool isShowSum)
        {
            return CreateTotalItem(package, isShowSum, null);
        }

        /// <summary>
        /// 使用明确的展示开关和合计金额创建交班报表合计行
        /// </summary>
        /// <param name="package">交班报表数据包</param>
        /// <param name="isShowSum">是否展示合计</param>
        /// <param name="totalAmountOverride">报表页面最终渲染使用的合计金额</param>
        /// <returns>合计行；不需要展示合计时返回 null</returns>
        public static HandOverReportItem CreateTotalItem(
            HandOverReportPackage package,
            bool isShowSum,
            decimal? totalAmountOverride)
        {
            if (package == null || !isShowSum)
                return null;

            // The override wins whenever it has a value, including zero.
            var totalAmount = totalAmountOverride.HasValue
                ? totalAmountOverride.Value
                : GetTotalAmount(package);
            // The sign becomes the first argument and the amount is stored unsigned. For example,
            // -25.5 gives -1 with 25.5, while 0 counts as positive and gives 1 with 0.
            return new HandOverReportItem(totalAmount < decimal.Zero ? -1 : 1, "合计".Localize(), System.Math.Abs(totalAmount), decimal.Zero)
            {
                IsHideCount = true
            };
        }

        /// <summary>
        /// 获取参与交班报表合计的金额
        /// </summary>
        /// <param name="package">交班报表数据包</param>
        /// <returns>合计金额</returns>
        /// <remarks>
        /// :::info 业务合计规则
        /// 促销优惠报表使用优惠总额 DiscountAmount 作为合计值，
        /// 其他报表使用通用逐项求和。
        /// :::
        /// </remarks>
        public static decimal GetTotalAmount(HandOverReportPackage package)
        {
            if (package == null)
                return decimal.Zero;

            var promotionPackage = package as HandOverReportPromotionPackage;
            // Promotion packages use DiscountAmount instead of summing their items.
            return promotionPackage == null ? package.GetOrderAmountWithFlag() : promotionPackage.DiscountAmount;
        }
    }
}
