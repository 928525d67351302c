namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 优惠券取消信息（处理券取消结果返回的结构实体）
    /// </summary>
    public class ThirdPartyCouponCancelInfo
    {
        /// <summary>
        /// 券取消成功
        /// </summary>
        public const string SUCCESS = "SUCCESS";

        /// <summary>
        /// 券取消失败
        /// </summary>
        public const string FAILED = "FAILED";

        /// <summary>
        /// 券码
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// 机返回当前优惠券的处理结果，成功为SUCCESS，失败为FAILED
        /// </summary>
        public string CancelCouponState { get; set; }

        /// <summary>
        /// 失败的原因提示
        /// </summary>
        public string Desc { get; set; }
    }
}
