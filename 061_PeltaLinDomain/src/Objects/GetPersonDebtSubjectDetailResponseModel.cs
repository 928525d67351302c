using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 获取挂账主体欠款账单
	/// </summary>
	[Serializable]
	public class GetPersonDebtSubjectDetailResponseModel:ApiResult
	{
		/// <summary>
		/// Null when the call fails or the server returns no result.
		/// </summary>
		public GetPersonDebtSubjectDetail result { get; set; }
	}

	/// <summary>
	/// 欠款账单详情
	/// </summary>
	[Serializable]
	public class GetPersonDebtSubjectDetail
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
		/// 额度
		/// </summary>
		public decimal creditLimit { get; set; }
		
		/// <summary>
		/// 已欠额度
		/// </summary>
		public decimal amountInArrear { get; set; }

		/// <summary>
		/// 赊账分配账套列表
		/// </summary>
		public List<string> assignmentAccountList { get; set; }

		/// <summary>
		/// 账单列表
		/// </summary>
		public List<PersonDebtSubjectOrderDetail> result { get; set; }
	}

	/// <summary>
	/// One credit bill. The amount still owed after refunds is carried in afterAmountInArrear; for
	/// example, a bill of 100 with refundAmount 30 leaves 70.
	/// </summary>
	[Serializable]
	public class PersonDebtSubjectOrderDetail
	{
		/// <summary>
		/// 子账户ID
		/// </summary>
		public long userId { get; set; }

		/// <summary>
		/// 所属账套
		/// </summary>
		public string createOrderUserCompany { get; set; }

		/// <summary>
		/// 欠账记录UID
		/// </summary>
		public long uid { get; set; }

		/// <summary>
		/// 订单ticket表uid
		/// </summary>
		public long ticketUid { get; set; }

		/// <summary>
		/// 订单sn
		/// </summary>
		public string sn { get; set; }

		/// <summary>
		/// 欠款
		/// </summary>
		public decimal amountInArrear { get; set; }

		/// <summary>
		/// 欠款余额
		/// </summary>
		public decimal afterAmountInArrear { get; set; }

		/// <summary>
		/// 欠款后额度
		/// </summary>
		public decimal afterCreditLimit { get; set; }

		/// <summary>
		/// 已退金额
		/// </summary>
		public decimal refundAmount { get; set; }

		/// <summary>
		/// 状态 1:已退尽 2:未退尽
		/// </summary>
		public short status { get; set; }

		/// <summary>
		/// 订单创建时间
		/// </summary>
		public DateTime sysCreateTime { get; set; }

		/// <summary>
		/// 账单过期时间
		/// </summary>
		public DateTime? expiredTime { get; set; }

		/// <summary>
		/// 退款记录
		/// </summary>
		public List<DebtOrderRefundTicket> debtOrderRefundTicketList { get; set; }

		/// <summary>
		/// 账户的可附加余额
		/// </summary>
		public decimal accountBalance { get; set; }
		
		/// <summary>
		/// 子账户主体Uid
		/// </summary>
		public long subSubjectUid { get; set; }
		/// <summary>
		/// 子账户主体名称
		/// </summary>
		public string subSubjectName { get; set; }

	}

	/// <summary>
	/// One refund applied against a bill. The same model is reused inside refund record results.
	/// </summary>
	[Serializable]
	public class DebtOrderRefundTicket
	{
		/// <summary>
		/// 订单UID
		/// </summary>
		public long ticketUid { get; set; }

		/// <summary>
		/// 退款金额
		/// </summary>
		public decimal refundAmount { get; set; }

		/// <summary>
		/// 退款时间
		/// </summary>
		public DateTime sysCreateTime { get; set; }

		/// <summary>
		/// 退款方式
		/// </summary>
		public string refundPayMethod { get; set; }

		/// <summary>
		/// 退款场景码
		/// </summary>
		public int refundPayMethodCode { get; set; }

		/// <summary>
		/// 退款来源
		/// </summary>
		public string source { get; set; }

		/// <summary>
		/// 退款摘要
		/// </summary>
		public string remark { get; set; }

		/// <summary>
		/// 退款人userId
		/// </summary>
		public long refundUserId { get; set; }

		/// <summary>
		/// 退款人账套
		/// </summary>
		public string refundUserCompany { get; set; }

		/// <summary>
		/// Uid of the credit bill this refund belongs to.
		/// </summary>
		public long debtOrderUid { get; set; }
		/// <summary>
		/// 赊账凭证id
		/// </summary>
		public int debtOrderUserId { get; set; }
	}
}
