using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 获取赊账主体
	/// </summary>
	[Serializable]
	public class GetDebtSubjectForClientResponseModel:ApiResult
	{
		/// <summary>
		/// Null when the call fails or the server returns no result.
		/// </summary>
		public GetDebtSubjectForClient result { get; set; }
	}

	/// <summary>
	/// Paging wrapper; the inner result list holds one page of accounts, at most pageSize of them.
	/// </summary>
	[Serializable]
	public class GetDebtSubjectForClient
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
		/// 挂账主体列表
		/// </summary>
		public List<PersonDebtSubjectInfo> result { get; set; }
	}

	/// <summary>
	/// One credit account. Several status and type fields arrive as strings or small ints with the
	/// coded meanings given in their comments.
	/// </summary>
	[Serializable]
	public class PersonDebtSubjectInfo
	{

		/// <summary>
		/// 挂账主体ID
		/// </summary>
		public long uid { get; set; }

		/// <summary>
		/// 客户id,会员
		/// </summary>
		public long personUid { get; set; }

		/// <summary>
		/// 欠款人
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// 账户类型 1：个人账户 2：设备账户/群出入口账户 3:商户账户4：')
		/// </summary>
		public short subjectType { get; set; }

		/// <summary>
		/// 额度
		/// </summary>
		public decimal creditLimit { get; set; }

		/// <summary>
		/// 已欠额度
		/// </summary>
		public decimal amountInArrear { get; set; }

		/// <summary>
		/// 账单生成人ID
		/// </summary>
		public long createUserId { get; set; }

		/// <summary>
		/// 创建人手机号
		/// </summary>
		public string tel { get; set; }

		/// <summary>
		/// 账户业务状态 1绑定；2未绑定
		/// </summary>
		public string jobStatus { get; set; }

		/// <summary>
		/// 有多个子账户,是否能使用密码支付 1是 0否
		/// </summary>
		public int usePassword { get; set; }

		/// <summary>
		/// 账单类型 1餐前，2餐后
		/// </summary>
		public string type { get; set; }

		///<summary>
		/// 挂账过期天数账单数量
		/// </summary>
		public int expiredOrderCount { get; set; }

		///<summary>
		/// 挂账过期天数账单金额
		/// </summary>
		public decimal expiredOrderMoney { get; set; }

		/// <summary>
		/// 本金账户余额
		/// </summary>
		public decimal accountBalance { get; set; }
		/// <summary>
		/// 凭证uid
		/// </summary>
		public long userId { get; set; }
	}
}
