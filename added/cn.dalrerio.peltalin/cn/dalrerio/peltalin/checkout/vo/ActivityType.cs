namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Kind of promotion activity behind a discount. Stored on tickets as its integer; callers show
    /// no numbers for these members, so they are numbered in order.
    /// </summary>
    public enum ActivityType
    {
        限时折扣特价商品,
        物流运费,
        ActivityTypeSubmoneyAndSendShippingFee,
        AdvancedChargeModify,
        WholeOrderChange,
        WholeOrderDiscount,
        WholeOrderPrivilege,
        WholeOrderZero
    }
}
