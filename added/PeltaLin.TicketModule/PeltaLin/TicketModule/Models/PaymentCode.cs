namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// Payment method codes (ticketPayment.payMethodCode) the refund rules check. Held in no part;
    /// the values are those the payment methods use (PaymentModule's PAYCODEs: 预付卡 48, 购物卡 19,
    /// 次卡 4) and the Domain's own check of the FenmeRix coupon (-1175). The code of 优惠券
    /// (common coupons) is held in no part, so it is given a value no payment uses.
    /// </summary>
    internal enum PaymentCode
    {
        TimesCard = 4,
        ShoppingCard = 19,
        PrepaidCard = 48,
        FenmeRixCoupon = -1175,
        CommonCoupons = -27001,
    }
}
