namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One discount of an order as the checkout analysed it: the activity, its rule and the amounts.
    /// </summary>
    public class DiscountAnalysis
    {
        public string ActivityName { get; set; }

        public ActivityType ActivityType { get; set; }

        public int? RuleUserId { get; set; }

        public long? RuleUid { get; set; }

        public int? UsedTimes { get; set; }

        public decimal? DiscountAmount { get; set; }

        public long? CustomerPrivilegeCardItemId { get; set; }

        /// <summary>
        /// Original amount the discount applies to (e.g. the shipping fee before the discount).
        /// </summary>
        public decimal? OriginalAmount { get; set; }

        public decimal BusiDiscountMoneyOfFinaOffset { get; set; }
    }
}
