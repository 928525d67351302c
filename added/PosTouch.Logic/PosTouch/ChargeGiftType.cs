namespace PosTouch
{
    /// <summary>
    /// The gift of a recharge rule or of one of its gift items (ChargeRule.GiftType, ChargeRuleGiftItem.GiftType),
    /// in the numbers the rules' gift texts switch on (ChargeRule.giftToStringNew): 0 money, 1 a shopping card,
    /// 2 member points, 3 coupons, 4 a gift package of several gift items (the rule's gifts are its gift items),
    /// 5 pass cards. Named as the member recharge receipt (054 PrinterServices) names them.
    /// </summary>
    public enum ChargeGiftType
    {
        ZERO = 0,
        SINGLE_SHOPPINGCARDRULE = 1,
        POINT = 2,
        ORCHARGERULEGITEMTYPE_COUPON = 3,
        ORChargeRuleGiftItem = 4,
        ORCHARGERULEGITEMTYPE_PASSPRODUCT = 5,
    }
}
