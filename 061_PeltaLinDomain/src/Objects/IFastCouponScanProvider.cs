/*
 * Returns the fast coupon scan matching a given string key.
 */
namespace PeltaLin.Domain.Objects
{
	public interface IFastCouponScanProvider
	{
		IFastCouponScan GetFastCouponScan(string key);
	}
}
