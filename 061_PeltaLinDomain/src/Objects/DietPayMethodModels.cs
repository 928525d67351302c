/*
 * Holds one payment method's settings (type, code, names, third-party mode and channel, sort key,
 * surcharge fields and POS device config) and a message-only exception for payment errors. Neither
 * type contains logic.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class PaymentConfig
    {
        /// <summary>
        /// Defaults to true, so a freshly created config counts as enabled until it is told
        /// otherwise.
        /// </summary>
        public bool Enable { get; set; } = true;

        public PayMethodType PayMethodType { get; set; }

        /// <summary>
        /// 本地是cash、wxpay、alipay；接口是1, 2, 3, 9, 11, 13, 14, 15, 19, 48, 7
        /// </summary>
        public int Code { get; set; }

        public string PaymentStringId { get; set; }

        public string PaymentName { get; set; }

        public ThirdPayMode ThirdPayMode { get; set; }

        public float SortNumber { get; set; }

        public decimal? AdditionalRatePrice { get; set; }
        public long? AdditionalPromotionRuleUid { get; set; }
        public long? AdditionalPromotionRuleUserId { get; set; }
        public int? SurchargeDiscountType { get; set; }

        public PayChannel ThirdPayChannel { get; set; }

        public int PaySubNumber { get; set; }

        /// <summary>
        /// 是否为聚合支付的支付方式
        /// </summary>
        public bool IsPeltaLinPay { get; set; }
        /// <summary>
        /// 是否为聚合支付的卡券核销方式
        /// </summary>
        public bool IsPeltaLinCouponPay { get; set; }

        /// <summary>
        /// Pos机支付方式配置
        /// </summary>
        public POSDeviceConfig POSDeviceConfig { get; set; }

        public PaymentConfig()
        {
        }
    }
    /// <summary>
    /// Adds nothing beyond the base Exception except its constructor taking the message.
    /// </summary>
    public class PayExeception : Exception
    {
        public PayExeception(string msg) : base(msg)
        { }
    }
}
