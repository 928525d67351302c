/*
 * A serializable payment line of a socket order, with no behavior. It carries payer references,
 * the payment method, the amount, the balance after payment, and any coupon or customer-pass
 * usage. The coupon amounts, couponFee and the customer-pass fields are nullable, so an unset
 * value can be told apart from zero.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SocketOrderPayinfos
    {
        //
        // 摘要:
        //     消费账单Uid   关联SocketOrder类的uid，自己本身没有Uid，特殊处理
        public long id { get; set; }

        //
        // 摘要:
        //     商家userId  对应 User类的 uid
        public long userId { get; set; }

        //
        // 摘要:
        //     充值订单流水号  关联`RechargeOrder`类`uid`  （暂时没有）
        public long productOrderId { get; set; }

        public string orderNo { get; set; }

        public DateTime dateTime { get; set; }

        public int payMethodCode { get; set; }

        public string payMethodName { get; set; }

        /// <summary>
        /// payAmount and afterPayBalance are plain decimals, so they hold 0 when they are never
        /// set.
        /// </summary>
        public decimal payAmount { get; set; }

        public decimal afterPayBalance { get; set; }

        /// <summary>
        /// The card references are non-nullable longs, so a line with no shopping card or prepaid
        /// card carries 0 unless one is assigned.
        /// </summary>
        public long shoppingCardUid { get; set; }

        public long prePayCardUid { get; set; }

        public long prePayCardUserId { get; set; }

        public int state { get; set; }

        /// <summary>
        /// 支付微信券、抖音订单时，返回可折扣的金额。输出对应到会计科目编码2241其他应付款（客户支付券）
        /// </summary>
        public decimal? cashCouponCodeTotalAmount { get; set; }

        /// <summary>
        /// 支付微信券、抖音订单时，返回剩余可抵扣的金额。如果订单已经结算了多次，并且订单是可以结算多次，这里返回剩余的可抵扣的金额；
        /// cashCouponCodeTotalAmount - cashCouponCodeUnuseAmount = 当前订单使用的金额；输出对应到会计科目编码6601其他销售费用（客户支付券补贴）
        /// </summary>
        public decimal? cashCouponCodeUnuseAmount { get; set; }

        /// <summary>
        /// 支付优惠金额，特指支持优惠券支付使用消耗的优惠金额。输出组合收款记录的抵扣金额。
        /// </summary>
        [Obsolete("支付优惠金额没有区分商家承担还是平台承担；目前记录后，会影响到商家实收金额")]
        public decimal? couponFee { get; set; }

        /// <summary>
        /// 顾客权益商品id
        /// </summary>
        public long? customerPassProductUid { get; set; }

        /// <summary>
        /// 顾客权益使用次数
        /// </summary>
        public int? useCustomerPassProductTimes { get; set; }
    }
}
