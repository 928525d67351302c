using PeltaLin.Infrastructure.Extensions;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Ties a promotion coupon to a pending order and table; the nullable fields stay empty until
    /// the coupon is consumed.
    /// </summary>
    public class PendingOrderPromotionCouponCost
    {
        /// <summary>
        /// 活动券信息
        /// </summary>
        public PromotionCoupon PromotionCoupon { get; set; }
        /// <summary>
        /// 挂单uid
        /// </summary>
        public long PendingOrderUid { set; get; }
        /// <summary>
        /// 台位uid
        /// </summary>
        public long TableUId { set; get; }
        /// <summary>
        /// 收银员
        /// </summary>
        public long CashierUid { get; set; }
        /// <summary>
        /// 消费日期
        /// </summary>
        public DateTime? ConsumeDate { set; get; }
        /// <summary>
        /// 消费批次id
        /// </summary>
        public long? ConsumeBatchId { set; get; }
        /// <summary>
        /// 订单未付金额
        /// </summary>
        public decimal? UnpaidAmount { set; get; }
    }
}
