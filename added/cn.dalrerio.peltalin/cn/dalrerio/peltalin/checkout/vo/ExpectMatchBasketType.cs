namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Where an expected basket item comes from: the normal basket (the default, 0) or a coupon
    /// (refund lines and coupon combos are matched one by one).
    /// </summary>
    public enum ExpectMatchBasketType
    {
        NORMAL_BASKET,
        COUPON
    }
}
