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
        AliPaywayIndex = 21,
        ApplicationPayment = 22,
        Cashier = 23,
        ChangePayment = 24,
        Checkout = 25,
        CustomerDisplayOrder = 26,
        DeliverySaleIndex = 27,
        DeliverySalePaymentMethodPrePay = 28,
        EquityCardPayment = 29,
        ExchargeRefund = 30,
        FoodOrder = 31,
        FullMode = 32,
        GridIndex = 33,
        GridPadOrder = 34,
        InfoIndex = 35,
        MemberPreOderStoreCheckout = 36,
        MultiOrderPay = 37,
        OnAccount = 38,
        Opening = 39,
        OrderPayment = 40,
        OrderRefund = 41,
        OrderSalesActive = 42,
        POS = 43,
        POSRefund = 44,
        PartPay = 45,
        PartialPay = 46,
        Pay = 47,
        Payment = 48,
        PeltaLinPaying = 49,
        PendingTable = 50,
        PosCheckoutPage = 51,
        PosCreditTicket = 52,
        PrePaymentModify = 53,
        RefundWhenOrderPayStatusChange = 54,
        RetailReturn = 55,
        RootPage = 56,
        SAASAppOrder = 57,
        SAASSDImmediatePayment = 58,
        SAASWechatOrder = 59,
        ScanCodeWithoutPin = 60,
        Shopping = 61,
        ShoppingCart = 62,
        SpecializedInspectionFee = 63,
        SupplierOrder = 64,
        TableIndex = 65,
        TieCountLunchbox = 66,
        开单 = 67,
        快捷菜单 = 68,
        // the payments of coupons fast-consumed at the cart's coupon scan (074 RetailShoppingcartInstance.CouponProduct.cs)
        IndependentPayment = 69,
    }
}
