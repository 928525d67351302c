using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 券使用失败记录
    /// </summary>
    public class CouponUsageFailedHistory
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 订单uid
        /// </summary>
        public long TicketUid { get; set; }
        /// <summary>
        /// 顾客uid
        /// </summary>
        public long CustomerUid { get; set; }
        /// <summary>
        /// 券使用码
        /// </summary>
        public string CouponCode { get; set; }
        /// <summary>
        /// 客户端预生成的公共码
        /// </summary>
        public string ClientGenerateCommonCode { get; set; }
        /// <summary>
        /// 优惠券模板
        /// </summary>
        public string PromotionCoupon { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime DateTime { get; set; }
        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryTimes { get; set; }
        /// <summary>
        /// 接口返回的错误信息
        /// </summary>
        public string Message { get; set; }
    }

}
