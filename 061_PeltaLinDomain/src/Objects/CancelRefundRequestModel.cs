using System;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 取消退款请求POS请求发送
	/// </summary>
	[Serializable]
	public class CancelRefundRequestModel : BaseApiModel
	{
		/// <summary>
		/// 退款记录uid
		/// </summary>
		public long refundUid { get; set; }

	}
}
