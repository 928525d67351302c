using System;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 获取挂账主体列表
	/// </summary>
	[Serializable]
	public class QueryDebtInfoRequestModel:BaseApiModel
	{
		/// <summary>
		/// Sent with uid to look up one credit account; the meaning of each type value is set by
		/// the server.
		/// </summary>
		public string type { get; set; }

		public long uid { get; set; }
	}

	/// <summary>
	/// Response item; the nullable sub-account fields stay null when the account has no
	/// sub-account.
	/// </summary>
	[Serializable]
	public class QueryDebtInfo
	{
		/// <summary>
		/// 挂账主体ID
		/// </summary>
		public long uid { get; set; }

		/// <summary>
		/// Name of the account holder.
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// 欠款人手机号
		/// </summary>
		public string tel { get; set; }

		/// <summary>
		/// 已欠额度
		/// </summary>
		public decimal amountInArrear { get; set; }

		/// <summary>
		/// 可用额度
		/// </summary>
		public decimal availableCredit { get; set; }

		/// <summary>
		/// 挂账子账户名称
		/// </summary>
		public string subjectName { get; set; }

		/// <summary>
		/// 挂账子账户uid
		/// </summary>
		public long subjectUid { get; set; }

		/// <summary>
		/// 挂账子账户手机号
		/// </summary>
		public string subjectTel { get; set; }

		/// <summary>
		/// 挂账子账户挂账额
		/// </summary>
		public decimal? subjectAmountInArrear { get; set; }

		/// <summary>
		/// 挂账子账户可用额度
		/// </summary>
		public decimal? subjectAvailableCredit { get; set; }

		/// <summary>
		/// 验证类型：11母账户手机号；21验证管理员卡号
		/// </summary>
		public int? validateType { get; set; }

		/// <summary>
		/// 挂账列表id
		/// </summary>
		public long id { get; set; }
	}
}
