namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A row of the till's settlementruleselect table: which discount (or promotion rule) the
    /// settlement applies, by priority (PosTouch.DAL.SettlementRuleSelectProvider reads it).
    /// </summary>
    public class SettlementRuleSelect
    {
        public long Uid { get; set; }

        public int Priority { get; set; }

        public string DiscountName { get; set; }

        public string DiscountType { get; set; }

        public string PromotionRuleName { get; set; }

        public long PromotionRuleUid { get; set; }
    }
}
