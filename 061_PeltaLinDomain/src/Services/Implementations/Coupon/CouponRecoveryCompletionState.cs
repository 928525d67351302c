namespace PeltaLin.Domain.Services.Implementations.Coupon
{
	/// <summary>
	/// 续单恢复时按“续单结果 / 订单已生成”判断出的已完成范围。
	/// </summary>
	public enum CouponRecoveryCompletionState
	{
		/// <summary>
		/// Unknown means completion could not be determined, which is different from NotCompleted.
		/// </summary>
		NotCompleted,
		Completed,
		Unknown,
	}
}
