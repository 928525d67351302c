/*
 * Describes a coupon that was not applied, and builds one from an UnusedCouponItem by copying its
 * code, rule name, reason and over count.
 */
namespace PeltaLin.Domain.Objects
{
    using cn.dalrerio.peltalin.checkout.vo;
    public class UnusedCoupon
    {
        public string Code { get; set; }

        public string RuleName { get; set; }

        public string Reason { get; set; }

        public int OverCount { get; set; }

        /// <summary>
        /// Internal, so only this assembly can build one this way; the item is dereferenced and
        /// must not be null.
        /// </summary>
        internal static UnusedCoupon Create(UnusedCouponItem unusedCouponItem)
        {
            return new UnusedCoupon
            {
                OverCount = unusedCouponItem.OverCount,
                Code = unusedCouponItem.Code,
                Reason = unusedCouponItem.Reason,
                RuleName = unusedCouponItem.RuleName
            };
        }
    }
}
