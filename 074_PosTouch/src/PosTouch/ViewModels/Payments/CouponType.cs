#region


#endregion

namespace PosTouch.ViewModels.Payments
{
	/// <summary>
	/// 优惠券选择模式
	/// </summary>
	public enum CouponType
	{
		/// <summary>
		/// 普通优惠卷
		/// </summary>
		Normal,

		/// <summary>
		/// 公共优惠券
		/// </summary>
		CommonCoupon,
	}
}
