/*
 * Three enums classify a coupon consume attempt's outcome, a pending order's coupon route, and the
 * decision reached during coupon recovery.
 */
namespace PeltaLin.Domain.Objects
{
	public enum CouponConsumeExecutionOutcome
	{
		Success,
		DefiniteFailure,
		Unknown,
		PrewriteFailed,
	}

	public enum CouponPendingOrderRoute
	{
		NormalOnly,
		SingleCouponBatchOnly,
		CombinedOrMultipleCouponBatches,
	}

	public enum CouponRecoveryDecision
	{
		InvalidOriginalTable,
		AlreadyCompleted,
		UseCurrentStatus,
		CreateOriginalTableStatus,
		NeedConfirmAppendToNewOrder,
	}
}
