namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Values are explicit from 0 to 8, so reordering members leaves each number unchanged; Card is
    /// the default at 0.
    /// </summary>
    public enum RechargeType {
        /// <summary>
        /// 会员卡余额
        /// </summary>
        Card = 0,
        ShoppingCard = 1,
        PassProduct = 2,
        GiftPackage = 3,
        PrePaidCard = 4, // 预付卡
        PromotionCoupon = 5,// 优惠券
        PrivilegeCard = 6, // 权益卡
        SearchCard = 7, // 查询卡券 
        IntelligenceRecharge = 8,
        // Member the customer module (054) names (the privilege card row's upgrade).
        ShengKa = 9, // 升卡
        // Members the member recharge screens (054) name (wt-members2).
        NewPassProductPay = 10, // 购买次卡
        CardAuthorize = 11, // 充值卡授权（查卡）
    }
}
