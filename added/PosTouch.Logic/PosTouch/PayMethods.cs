namespace PosTouch
{
    /// <summary>
    /// Pay method codes the checkout treats apart. In-store (scanned) payments: Alipay 11, WeChat 13 and
    /// UnionPay 86, the codes the merged third-party payment setting reads (GetThirdPaymentMergeSetting(13,
    /// 11, 86)); Code 4, the pass product (次卡) payment of the store's payment list. No part names the code of
    /// the cloud coupon payment: CloudCoupon matches no payment.
    /// </summary>
    internal static class PayMethods
    {
        internal const int AlipayInStore = 11;
        internal const int WxpayInStore = 13;
        internal const int UnionPayInStore = 86;
        internal const int Code = 4;
        internal const int CloudCoupon = int.MinValue;
    }
}
