/*
 * Exposes a settable switch that turns coupon recovery on or off.
 */
namespace PeltaLin.Domain.Objects
{
	public interface IFastCouponRecoveryScan
	{
		bool EnableCouponRecovery { get; set; }
	}
}
