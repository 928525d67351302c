namespace PeltaLin.Domain.Services.Implementations.Coupon
{
	/// <summary>
	/// 应用启动恢复核销时判断平台侧应执行的动作。
	/// </summary>
	public enum CouponRecoveryPlatformState
	{
		/// <summary>
		/// Unknown is kept separate from NotRefunded when the platform state cannot be read.
		/// </summary>
		NotRefunded,
		AlreadyRefunded,
		Unknown,
		RefundOnly,
		/// <summary>
		/// No active batch left, but external (third-party) coupons of the order remain (CouponRecoveryPlatformQuery.Evaluate).
		/// </summary>
		ExternalCouponsRemaining,
		/// <summary>
		/// The platform cannot confirm that the coupon was verified (consumed); the abnormal coupon recovery
		/// hangs nothing for such a record unless it was already consumed.
		/// </summary>
		NotVerified,
	}
}
