/*
 * Receives its coupon pay switch and fast-consume callback together in a single Init call.
 */
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 同时使用本地+第三方
    /// </summary>
    public interface IFastThirdCouponScan
    {
        void Init(CouponPaySwitch couponPaySwitch, ICouponUserFastConsume couponCallable);
    }
}
