namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// All values are explicit and run 0 to 20 with no gaps. Default = 0 is the normal checkout
    /// entrance.
    /// </summary>
    public enum PaymentEntrance
    {
        /// <summary>
        /// 收银结算入口
        /// </summary>
        Default = 0,
        /// <summary>
        /// 会员预存款入口
        /// </summary>
        Recharge = 1,
        /// <summary>
        /// 预约定金入口
        /// </summary>
        AppointmentDeposit = 2,
        /// <summary>
        /// 预约尾款入口
        /// </summary>
        AppointmentBalance = 3,
        /// <summary>
        /// 订货定金入口
        /// </summary>
        PreOrderDeposit = 4,
        /// <summary>
        /// 订货尾款入口
        /// </summary>
        PreOrderBalance = 5,
        /// <summary>
        /// 单据付款协助
        /// </summary>
        SocketOrder = 6,
        /// <summary>
        /// 挂账后还款
        /// </summary>
        CreditOrderRepayment = 7,
        /// <summary>
        /// 挂账时需要充值后再还款
        /// </summary>
        CreditOrderRechargePayment = 8,
        /// <summary>
        /// 交班日结汇总付款
        /// </summary>
        DailyCashierSummariesPayment = 9,
        /// <summary>
        /// 购买特权卡付款
        /// </summary>
        BuyPrivilegeCardPayment = 10,
        /// <summary>
        /// 客户付费升级方式
        /// </summary>
        CustomerPayUpgradeCategory=11,
        /// <summary>
        /// 购买卡券付款
        /// </summary>
        BuyPassProductPayment = 12,
        /// <summary>
        /// 购买礼包佣金
        /// </summary>
        BuyGiftPackagePayment = 13,
        /// <summary>
        /// 批量充值
        /// </summary>
        BatchRecharge = 14,
        /// <summary>
        /// 微商城端购买商品
        /// </summary>
        OrderGoods = 15,
        /// <summary>
        /// 押金充值
        /// </summary>
        Deposit = 16,
        /// <summary>
        /// 退款
        /// </summary>
        Refund = 17,
        /// <summary>
        /// 收银端购买购物卡
        /// </summary>
        BuyShoppingcardPayment = 18,
        /// <summary>
        /// 收银端购买预付卡
        /// </summary>
        BuyPrepaidcardPayment = 19,
        /// <summary>
        /// 促销优惠券售卖
        /// </summary>
        PromotionCoupon = 20,

    }
}
