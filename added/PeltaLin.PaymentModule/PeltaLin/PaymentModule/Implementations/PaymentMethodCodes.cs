namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// The pay method codes (PayMethodSwitch.PayMethodCode / ticketPayment.payMethodCode) that
    /// PaymentServices compares when it builds and filters the payment list. Held in no part: each value
    /// is the code the project already gives that method elsewhere (the Domain's default payment list in
    /// PaymentRepository, the payment classes' own PAYCODEs, the ticket module's device refunds).
    /// </summary>
    public static class PaymentMethodCodes
    {
        /// <summary>银联 (PaymentRepository "UnionPay"; UnionPay's own code).</summary>
        public const int UnionPayPayMethodCode = 3;

        /// <summary>总公司预付卡 (PaymentRepository "GmcTK").</summary>
        public const int UnionPayLocalCard = 34;

        /// <summary>行业会员卡 (PaymentRepository "JLK").</summary>
        public const int UnionPayLocalIndustryCard = 35;

        /// <summary>行业积分通 (PaymentRepository "JLK_JF").</summary>
        public const int UnionPayLocalIndustryIntegralClub = 36;

        /// <summary>通联支付 (PaymentRepository "Allinpay").</summary>
        public const int YiLianPayById = 23;

        /// <summary>嘉利扫码支付 (PaymentRepository "JLPay", PosTouch PayMethod.JLPay).</summary>
        public const int JiaLiScanCodePay = -1131;

        /// <summary>嘉利银联二维码 (PaymentRepository "JLPayYL", PosTouch PayMethod.JLPayYL).</summary>
        public const int JiaLiUnionCodePay = -1139;

        /// <summary>盛思达刷卡 (PaymentRepository, PayMethodSwitch's own case).</summary>
        public const int SiSiDaSwipeCardPay = -879;

        /// <summary>贵州校园一卡通 (PaymentRepository).</summary>
        public const int LiZEKeJiCampusCardPay = -1289;

        /// <summary>联迪 E520 三方支付 (PaymentRepository "LD_E520POS", PosTouch PayMethod.LD_E520POS).</summary>
        public const int LianDiHeJiPay = -1141;

        /// <summary>三方优惠券 (FenmeRixCouponPayment's code, PaymentRepository "LD_E520Coupon").</summary>
        public const int FenmeRixCoupon = -1175;

        /// <summary>OK 收银台扫码 (the ticket module's OK-cashier device refund).</summary>
        public const int OkCashierScanCodePay = -1706;

        /// <summary>赊账 (CreditPayment.CreditPaymentCode).</summary>
        public const int CreditPayMethodCode = -700;

        /// <summary>挂账储值 (ChargeBalancePayment.PAYCODE).</summary>
        public const int ChargeBalancePayMethodCode = -701;

        /// <summary>ObbeVan 买单 (ObbeVanMaiDanPayment.PAYCODE).</summary>
        public const int ObbeVanPayMethodCode = -9897;

        /// <summary>美团买单 (MeiTuanMaiDanPayment.PAYCODE).</summary>
        public const int MeiTuanPayMethodCode = -5021;
    }
}
