/*
 * One coupon code to consume; consumeCount starts at 1 but, being nullable, can be set to null.
 */
namespace PeltaLin.Domain.Objects
{
    public class ThirdPartyCouponConsumeCodeInfo
    {
        /// <summary>
        /// 券码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 券核销的份数默认1，有的第三方券需要一张券核销多份
        /// </summary>
        public int? consumeCount { get; set; } = 1;
    }
}
