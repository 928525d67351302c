using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class QueryRefundRecordResponseModel : ApiResult
	{
		/// <summary>
		/// Null when the call fails or the server returns no result.
		/// </summary>
		public QueryRefundRecordDetail result { get; set; }
	}

	[Serializable]
	public class QueryRefundRecordDetail
	{
		/// <summary>
		/// 当前页数
		/// </summary>
		public int curPage { get; set; }

		/// <summary>
		/// 每页显示条数
		/// </summary>
		public int pageSize { get; set; }

		/// <summary>
		/// 总页数
		/// </summary>
		public int totalSize { get; set; }

		/// <summary>
		/// 退款记录列表
		/// </summary>
		public List<DebtOrderRefundBo> result { get; set; }
	}

	/// <summary>
	/// One refund record. Its times arrive as strings, not DateTime, so callers must parse them.
	/// </summary>
	[Serializable]
	public class DebtOrderRefundBo
	{
		/// <summary>
		/// 挂账账户的Id
		/// </summary>
		public int subjectUserId { get; set; }

		/// <summary>
		/// 退款记录uid
		/// </summary>
		public long uid { get; set; }

		/// <summary>
		/// 挂账主体uid
		/// </summary>
		public long subjectUid { get; set; }

		/// <summary>
		/// 退款人的UserId
		/// </summary>
		public int refundUserId { get; set; }

		/// <summary>
		/// 退款金额
		/// </summary>
		public decimal refundAmount { get; set; }

		/// <summary>
		/// 还款中从挂账账户余额扣除的部分
		/// </summary>
		public decimal refundBalance { get; set; }

		/// <summary>
		/// 还款中实付的部分
		/// </summary>
		public decimal balance { get; set; }

		/// <summary>
		/// 退款后本次欠款余额
		/// </summary>
		public decimal afterAmountInArrear { get; set; }

		/// <summary>
		/// 退款后本次欠款额度
		/// </summary>
		public decimal afterCreditLimit { get; set; }

		/// <summary>
		/// 退款方式
		/// </summary>
		public string refundPayMethod { get; set; }

		/// <summary>
		/// 退款场景码
		/// </summary>
		public int refundPayMethodCode { get; set; }

		/// <summary>
		/// 退款来源 1：pos端 2：服务员端
		/// </summary>
		public int source { get; set; }

		/// <summary>
		/// 退款摘要
		/// </summary>
		public string remark { get; set; }

		/// <summary>
		/// 退款时间
		/// </summary>
		public string sysCreateTime { get; set; }

		/// <summary>
		/// 退款时间更新
		/// </summary>
		public string sysUpdateTime { get; set; }

		/// <summary>
		///退款记录是否取消
		/// </summary>
		public bool cancel { get; set; }

		/// <summary>
		/// 挂账账户名称
		/// </summary>
		public string subjectName { get; set; }

		/// <summary>
		/// 挂账账户名称
		/// </summary>
		public string personName { get; set; }

		/// <summary>
		/// 挂账账户手机号
		/// </summary>
		public string tel { get; set; }

		/// <summary>
		/// 退款订单列表
		/// </summary>
		public List<DebtOrderRefundTicket> debtOrderRefundTicketList { get; set; }

		/// <summary>
		/// 支付设备返回内容(没有设备时为空，如果有多个支付结果，用分号隔开（内容中包含了分号，将分号替换为“&sem;"）仅存与异常数据表中，不做查询))
		/// </summary>
		public string payDeviceResult { get; set; }


	}
}
