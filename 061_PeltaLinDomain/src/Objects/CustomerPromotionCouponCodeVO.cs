using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 会员优惠券领取记录展示模型
    /// </summary>
    [Serializable]
    public partial class CustomerPromotionCouponCodeVO: CouponCode
    {
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string couponName { get; set; }
        /// <summary>
        ///优惠券描述
        /// </summary>
        public string couponDescription { get; set; }
        /// <summary>
        ///优惠券有效开始时间
        /// </summary>
        public DateTime? couponStartDate { get; set; }
        /// <summary>
        ///优惠券有效结束时间
        /// </summary>
        public DateTime? couponEndDate { get; set; }
        /// <summary>
        /// 可使用优惠券开始时间
        /// </summary>
        public DateTime? avaliableBeginTime { get; set; }
        /// <summary>
        /// 可使用优惠券结束时间
        /// </summary>
        public DateTime? avaliableEndTime { get; set; }
        /// <summary>
        /// 仅领取会员可用 0未配置 1一共领取1张且只有领取会员可用 2既可赠送也可领取 只有领取会员可用 3领取后只可自己使用 4赠送或领取后不限制会员使用
        /// </summary>
        public int? ruleAssignedUserCanUse { get; set; }
        /// <summary>
        ///优惠券是否可用 0禁用 1可用 2被赠送 3未到使用时间 4优惠券在活动有效期内 优惠券本身过期 可能被赠送
        /// </summary>
        public int? couponEnable { get; set; }
        /// <summary>
        /// 优惠券类型
        /// </summary>
        public int? couponType { get; set; }
        /// <summary>
        /// 优惠券类型名称
        /// </summary>
        public string couponTypeName { get; set; }
        /// <summary>
        ///原会员
        /// </summary>
        public int? assignUserId { get; set; }
        /// <summary>
        /// 发放优惠券的商家
        /// </summary>
        public string createCompany { get; set; }
        /// <summary>
        /// 优惠券核销的商家
        /// </summary>
        public string useCompany { get; set; }
    }
}
