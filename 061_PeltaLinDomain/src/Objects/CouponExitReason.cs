/*
 * Lists the five reasons a coupon exit can carry.
 */
namespace PeltaLin.Domain.Objects
{
	public enum CouponExitReason
	{
		RemoveBatch,
		Clear,
		Back,
		WindowClosing,
		RemoteForcedClose,
	}
}
