using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 退款+指定订单退挂账账户欠款可用额度（一个账套只能有一个挂账账户）
	/// </summary>
	
	[Serializable]
	public class RefundForTicketsRequestModel : BaseApiModel
	{
		/// <summary>
		/// 挂账主体账户
		/// </summary>
		public long subjectUid { get; set; }

		/// <summary>
		/// 退款金额
		/// </summary>
		public decimal refundAmount { get; set; }

		/// <summary>
		/// 退款总优惠金额
		/// </summary>
		public decimal? refundDiscountAmount { get; set; }

		/// <summary>
		/// 退款方式
		/// </summary>
		public string refundPayMethod { get; set; }

		/// <summary>
		/// 退款场景码
		/// </summary>
		public long refundPayMethodCode { get; set; }

		/// <summary>
		/// 退款订单Uid
		/// </summary>
		public IEnumerable<RefundTicketInfo> refundTicketInfoList { get; set; }

		/// <summary>
		/// PosPal本地退款订单编号
		/// </summary>
		public string localOrderNo { get; set; }

		/// <summary>
		/// 第三方退款单号(当没有关联订单退款时为空)
		/// </summary>
		public string externalOrderNo { get; set; }

		/// <summary>
		/// 支付设备返回内容(没有设备时为空，如果有多个支付结果，用分号隔开（内容中包含了分号，将分号替换为“&sem;"）仅存与异常数据表中，不做查询))
		/// </summary>
		public string payDeviceResult { get; set; }
	}

	/// <summary>
	/// Pairs a ticket with its sub-account row; ChargeOrder also stores a list of these as JSON.
	/// </summary>
	[Serializable]
	public class RefundTicketInfo
	{
		/// <summary>
		/// 子账户中间表的UId
		/// </summary>
		public long userId { get; set; }

		/// <summary>
		/// 退款订单Uid
		/// </summary>
		public long ticketUid { get; set; }
	}
}
