namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The pay method codes the payment list gives a view model of its own to. Held in no part: each
    /// value is the code the payment class of that method declares (ShoppingCardPayment.PAYCODE,
    /// PassPayment.PAYCODE, ObbeVanMaiDanPayment.PAYCODE, MeiTuanMaiDanPayment.PAYCODE,
    /// CreditPayment.CreditPaymentCode, ChargeBalancePayment.PAYCODE).
    /// </summary>
    public enum CommonPaymentCodes
    {
        /// <summary>购物卡</summary>
        ShoppingCard = 19,

        /// <summary>次卡 (the member's pass products)</summary>
        Passcard = 4,

        /// <summary>ObbeVan 买单</summary>
        ObbeVanMaiDan = -9897,

        /// <summary>美团买单</summary>
        MeiTuanMaiDan = -5021,

        /// <summary>赊账</summary>
        Token = -700,

        /// <summary>挂账储值</summary>
        DirectRecharge = -701,
    }
}
