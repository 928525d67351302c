using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 扫描条码事件
    /// </summary>
    public class FastScanCouponEvent : BaseEvent<FastScanCouponEventArgs>
    {
    }
    /// <summary>
    /// Fast coupon scan result passed back through the owner window args.
    /// </summary>
    public class FastScanCouponEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 是否核销成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 优惠券  UseFastConsume true SearchConsumeCanUseCouponLimit false ShowConsumeDirectFailureView
        /// </summary>
        public bool? UseFastConsume { get; set; }

        /// <summary>
        /// 扫描到的券码
        /// </summary>
        public string ScanCode { get; set; }
    }
}
