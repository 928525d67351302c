using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 一条促销规则或者优惠券, 或者会员权益对一条商品流水项的具体优惠数据
    /// </summary>
    [Serializable]
    public class TicketItemDiscountDetail
    {
        /// <summary>
        /// 优惠类型 
        /// normal, 正常的促销规则， 
        /// pricepromotion, 满价优惠，  
        /// promotioncoupon,优惠券，
        /// client  手动设置为会员权益生效
        /// </summary>
        public string discountType { get; set; }

        /// <summary>
        /// Set by the checkout from the discount composite: the surcharge is booked as income, the
        /// discount is a coupon's, it comes from a third-party rule (with that rule in thirdDiscount).
        /// </summary>
        public bool isOpenIncome { get; set; }
        public bool isCoupon { get; set; }
        public bool isThirdRuleDiscount { get; set; }
        public cn.dalrerio.peltalin.checkout.vo.ThirdDiscount thirdDiscount { get; set; }

        /// <summary>
        /// 本次优惠的名称
        /// </summary>
        public string discountName { get; set; }


        /// <summary>
        /// 优惠所在的一组规则的组名
        /// </summary>
        public string discountGroupName { get; set; }

        /// <summary>
        /// 本次会话实际优惠率， 舍弃后的实际牌价率
        /// </summary>
        public decimal? discountRate { get; set; }

        /// <summary>
        /// 本次商品数量少{大概率是1}， 计价单位只有一个的，可用该字段表示实际优惠
        /// </summary>
        public decimal? discountAmount { get; set; }

        /// <summary>
        /// 本次总优化额，这两个字段实际上可以代表所有类型的优惠。
        /// 要知道没什么数量的情况下，有的优惠是按照数量优惠的，
        /// 但很多优惠按照折扣率 / 每件金额/每件特价等代表，
        /// 所以总价优惠金额可以用来代表所有类型的优惠
        /// </summary>
        public decimal? discountTotalAmount { get; set; }

        /// <summary>
        /// 本次优惠后每件商品的支付金额
        /// </summary>
        public decimal? credentialAmount { get; set; }

        /// <summary>
        /// 本次优惠后的支付总金额
        /// </summary>
        public decimal? credentialTotalAmount { get; set; }

        /// <summary>
        /// 当次使用的优惠规则UID， 优惠券不使用该字段
        /// </summary>
        public long? discountRuleUid { get; set; }

        /// <summary>
        /// 返回优惠券码使用记录的UID，用于优惠券回退时限制优惠券使用数量。  FOR 优惠券
        /// </summary>
        public long? promotionRuleUserId { get; set; }

        /// <summary>
        /// 客户会员权益的UID， 权益无课程不使用该字段
        /// </summary>
        public long? customerPrivilegeCardItemId { get; set; }
    }
}
