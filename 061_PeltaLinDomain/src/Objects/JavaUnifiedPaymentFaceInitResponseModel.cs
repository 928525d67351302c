using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Face-payment init result. wxConfig holds the WeChat-side settings, and zimId with
    /// zimInitClientData are the Alipay-side values.
    /// </summary>
    public class JavaUnifiedPaymentFaceInitResponseModel
    {
        /// <summary>
        /// 刷脸付微信配置
        /// </summary>
        public JavaUnifiedPaymentFaceInitwxConfig wxConfig { get; set; }

        /// <summary>
        /// 一脸通持久化ID
        /// </summary>
        public String zimId { get; set; }

        /// <summary>
        /// 支付宝一脸通初始化数据
        /// </summary>
        public String zimInitClientData { get; set; }
    }

    /// <summary>
    /// Merchant, store and sub-account identifiers for WeChat face payment.
    /// </summary>
    public class JavaUnifiedPaymentFaceInitwxConfig
    {
        /// <summary>
        /// 公众号appId
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// 商户号
        /// </summary>
        public string mchId { get; set; }

        /// <summary>
        /// 门店编号
        /// </summary>
        public string storeId { get; set; }

        /// <summary>
        /// 子公众号appId
        /// </summary>
        public string subAppId { get; set; }

        /// <summary>
        /// 子商户号
        /// </summary>
        public string subMchId { get; set; }
    }
}
