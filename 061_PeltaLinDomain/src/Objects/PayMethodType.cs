namespace PeltaLin.Domain.Objects
{
    //支付方式
    public enum PayMethodType
    {
        //现金
        Cash = 0,

        //预付卡
        PrepaidCard = 1,

        //银联
        UnionPay = 2,

        //充值卡
        StoredValueCard = 3,

        //购物卡
        ShoppingCard = 4,

        //卡券
        PassProduct = 5,

        //第三方支付
        ThirdPay = 6,

        //自定义支付方式
        CustomPay = 7,

        //支付套餐
        PaymentPackage = 8,

	    //挂账
        OnCredit=9,

        //优惠券
        CommonCoupon = 10,

        //押金
        Deposit = 11,

        /// <summary>
        /// 会员积分支付
        /// </summary>
        CustomerPointsPay,
        POSPay = 13,
        AccountManageDeposit = 14,
        AlreadyPaid = 15,
        customerSubsidy = 16,
        //代金券
        Voucher = 17,
        WxPayChannel,

        // Members the ticket module (063) names.
        Exchange = 27001,
        UnionDevice = 27002,

        // Member the prepaid card sale (074 PrePaidCardBuyViewModel) names: a payment after which only the invoice is saved.
        GreenPoints = 35001,

        // Member the payment module names: the balance left from the paid payments of an order being changed (ChangeOrderPaidPayment).
        ChangeOrderBalancePayment = 29501,
    }
}
