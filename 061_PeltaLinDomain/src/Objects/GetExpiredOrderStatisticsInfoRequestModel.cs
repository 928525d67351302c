/*
 * Request and response pair for expired-order statistics. The request sends an endTime cutoff, and
 * the response wraps the detail in an ApiResult.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class GetExpiredOrderStatisticsInfoRequestModel:BaseApiModel
	{
		/// <summary>
		/// 当前时间-过期天数
		/// 字符串格式“yyyy-MM-dd HH:mm:ss,fff”以空格分隔
		/// </summary>
		public DateTime endTime { get; set; }
	}

	[Serializable]
	public class GetExpiredOrderStatisticsInfoResponseModel:ApiResult
	{
		public GetExpiredOrderStatisticsInfoDetail result { get; set; }
	}
}
