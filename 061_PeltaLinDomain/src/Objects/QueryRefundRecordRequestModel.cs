using System;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// Searches refund records by a time range plus a keyword or an account uid.
	/// </summary>
	[Serializable]
	public class QueryRefundRecordRequestModel : BaseApiModel
	{
		/// <summary>
		/// 开始时间
		/// </summary>
		public DateTime startTime { get; set; }

		/// <summary>
		/// 结束时间
		/// </summary>
		public DateTime endTime { get; set; }

		/// <summary>
		///手机 挂账账户号查询
		/// </summary>
		public string keyword { get; set; }

		/// <summary>
		///账户Uid
		/// </summary>
		public long subjectUid { get; set; }

		/// <summary>
		/// 当前页数
		/// </summary>
		public int curPage { get; set; }
		/// <summary>
		/// No default is set, so the caller must give a page size.
		/// </summary>
		public int pageSize { get; set; }
	}
}
