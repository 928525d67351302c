namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 预定义的支付方式编码
    /// </summary>
    public static class PaymentCodes
    {
        /// <summary>
        /// 现金支付
        /// </summary>
        public const int Cash = 1;

        /// <summary>
        /// 储值卡支付
        /// </summary>
        public const int StoreValueCard = 2;

        /// <summary>
        /// 银联支付
        /// </summary>
        public const int UnionPay = 3;

        /// <summary>
        /// 按金支付
        /// </summary>
        public const int PassPayment = 4;

        /// <summary>
        /// 第三方服务商扫码（POS 扫码）——支付宝
        /// </summary>
        public const int ThirdPayPosScanCode_Alipay = 11;

        /// <summary>
        /// 第三方服务商扫码（POS 扫码）——微信
        /// </summary>
        public const int ThirdPayPosScanCode_WeChat = 13;

        /// <summary>
        /// 第三方服务商扫码（顾客扫码）——微信
        /// </summary>
        public const int ThirdPayCustomerScanCode_WeChat = 14;

        /// <summary>
        /// 第三方服务商扫码（顾客扫码）——支付宝
        /// </summary>
        public const int ThirdPayCustomerScanCode_Alipay = 15;

        /// <summary>
        /// 购物卡支付
        /// </summary>
        public const int ShoppingCard = 19;

        /// <summary>
        /// 充值卡支付
        /// </summary>
        public const int PrepaidCard = 48;
    }
}
