using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// Null when the call fails or the server returns no result.
	/// </summary>
	[Serializable]
	public class RefundForTotalResponseModel : ApiResult
	{
		public RefundForTotalResponseDto result { get; set; }
	}

	[Serializable]
	public class RefundForTotalResponseDto
	{
		/// <summary>
		/// 退款UId
		/// </summary>
		public long refundUid { get; set; }
		/// <summary>
		/// One entry per ticket; the amounts say how the refund was split across tickets.
		/// </summary>
		public List<OrderRefundAmount> list { get; set; }
	}

	/// <summary>
	/// Shared by the total refund and the per-ticket refund responses.
	/// </summary>
	[Serializable]
	public class OrderRefundAmount
	{
		/// <summary>
		///ticket的UId
		/// </summary>
		public long ticketUid { get; set; }

		/// <summary>
		/// 退款金额
		/// </summary>
		public decimal refundAmount { get; set; }

		/// <summary>
		/// 退款UId
		/// </summary>
		public long refundUid { get; set; }

		/// <summary>
		/// 订单sn
		/// </summary>
		public string sn { get; set; }
	}
}
