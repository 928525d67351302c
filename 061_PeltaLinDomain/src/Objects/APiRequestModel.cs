/*
 * Request payloads for hang-order (held order) operations. Each one derives from BaseApiModel and
 * has only plain properties, so any validation or sending happens elsewhere. Several set defaults
 * through property initializers, which run once per instance when it is constructed, so a model
 * that is built now and sent later keeps the values from its creation.
 */
using System;

namespace PeltaLin.Domain.Objects
{

    [Serializable]
    public class CompletePayRequestModel : BaseApiModel
    {
        public long hangOrderUid { get; set; }/// <summary>挂单UID</summary>

        /// <summary>支付方式代码：
        /// PAYMENT_CASH: 现金支付
        /// PAYMENT_FOREIGN_CURRENCY: 外币支付
        /// PAYMENT_CREDIT: 赊账
        /// PAYMENT_COUPON: 优惠券
        /// PAYMENT_ALIPAY: 支付宝
        /// PAYMENT_WECHAT: 微信支付
        /// PAYMENT_WECHATSCAN: 微信收款
        /// PAYMENT_UNION_PAY: 银联支付 
        /// PAYMENT_ALIPAY_SCAN: 支付宝支付（支付宝当面付汇总记录）
        /// </summary>
        public int? payMethodCode { get; set; }/// <summary>支付代码</summary>
        public decimal payAmount { get; set; }/// <summary>支付金额</summary>
        public DateTime payTime { get; set; }/// <summary>支付时间-到秒</summary>
        public long customerUid { get; set; }/// <summary>关联会员UID</summary>
    }

    [Serializable]
    public class QueryHangOrderTempByGroupUidRequestModel : BaseApiModel
    {
        public long groupUid { get; set; }

        /// <summary>
        /// Defaults to 0 when the caller does not set it, the same default as in
        /// ReleasePosClientLockRequestModel.
        /// </summary>
        public int toLock { get; set; } = 0;
    }

    [Serializable]
    public class ReleasePosClientLockRequestModel : BaseApiModel
    {
        public long groupUid { get; set; }

        public int toLock { get; set; } = 0;
    }

    [Serializable]
    public class DelHangOrderTempByUidRequestModel : BaseApiModel
    {
        public long hangOrderUid { get; set; }

        public string tableNo { get; set; }

        public int delMode { get; set; }
    }

    [Serializable]
    public class QueryHangorderTempFullInfoPageRequestModel : BaseApiModel
    {
        public long? restaurantAreaUid { get; set; }

        /// <summary>
        /// With nothing assigned, a query asks for page 0 with 20 rows.
        /// </summary>
        public int currentPage { get; set; } = 0;

        public int pageSize { get; set; } = 20;

        /// <summary>
        /// Both bounds read DateTime.Now at construction: an instance created at 10:00 covers from
        /// 10:00 two days earlier up to 10:00 now.
        /// </summary>
        public DateTime startDate { get; set; } = DateTime.Now.AddDays(-2);

        public DateTime endDate { get; set; } = DateTime.Now;

    }

    [Serializable]
    public class ReturnBackItemQuantityRequestModel : BaseApiModel
    {
        public ReturnBackItemQuantityDto operateDto { get; set; }
    }
}
