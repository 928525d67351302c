/*
 * Response to a refund against chosen tickets: the refund uid plus a per-ticket list of refunded
 * amounts and order sns.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class RefundForTicketsResponseModel : ApiResult
	{
		public RefundForTicketsResponseDto result { get; set; }
	}

	[Serializable]
	public class RefundForTicketsResponseDto
	{
		/// <summary>
		/// 退款UId
		/// </summary>
		public long refundUid { get; set; }
		public List<OrderRefundAmount> list { get; set; }
	}
}
