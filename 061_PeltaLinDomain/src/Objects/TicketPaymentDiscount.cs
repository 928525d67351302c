using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 用于13全息交易的单据
    /// </summary>
    public class TicketPaymentDiscount
    {
        /// <summary>
        /// 类型 PROMOTIONRULE（自动促销），CASHONCASH（现金劵），COUPONWITHCOMMONREFUND（通用类型优惠劵，比如万卡通）
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 优惠金额（精确到2位小数）
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 优惠类型 PROMOTION（促销），COUPON（优惠劵）
        /// </summary>
        public string discountType { get; set; }

        /// <summary>
        /// 优惠券号
        /// </summary>
        public string discountCode { get; set; }

        /// <summary>
        /// 优惠券组名称
        /// </summary>
        public string discountGroupName { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string discountName { get; set; }

        /// <summary>
        /// 优惠次数
        /// </summary>
        public int? discountTimes { get; set; }

        /// <summary>
        /// 优惠活动Id
        /// </summary>
        public long? discountRuleUid { get; set; }

        /// <summary>
        /// 门店活动ID
        /// </summary>
        public long? promotionRuleUserId { get; set; }

        /// <summary>
        /// True when the payment surcharge is booked as income.
        /// </summary>
        public bool isOpenIncome { get; set; }

        /// <summary>
        /// 券的生意金额
        /// </summary>
        public decimal couponBusiAmount { get; set; }

        /// <summary>
        /// 是否券优惠
        /// </summary>
        public bool isCoupon { get; set; }

        /// <summary>
        /// 商品列表，如果是类型PROMOTIONRULE则此项必选，如果是"无条件打折"则此项为空
        /// </summary>
        public IEnumerable<PaymentDiscountProduct> Products { get; set; }

    }
}
