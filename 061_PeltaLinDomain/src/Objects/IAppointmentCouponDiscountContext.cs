namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 该接口让 PromotionTableAdapter 获取“预约已使用的优惠券”折扣信息。
	/// 这些信息已经存储在预约中，其他地方不需要使用该接口。
	/// </summary>
	public interface IAppointmentCouponDiscountContext
	{
		/// <summary>
		/// 从客户已有优惠券（而不是从页面调整）获得优惠券折扣总额，不包括正常促销（单品打折、多品满折）。
		/// 该金额已存在于预约中，不需要另外存储。
		/// </summary>
		decimal AppointmentUsedCouponDiscountAmount { get; }
		/// <summary>
		/// 该预约已使用几张优惠券，优惠券统一折扣按该数计算。
		/// </summary>
		int AppointmentUsedCouponCount { get; }
	}
}
