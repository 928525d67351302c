using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
	/// <summary>
	/// Delivery platforms.
	/// </summary>
	public interface IDistributionServices : IBaseServices
	{
		/// <summary>
		/// 获取各个平台取消原因
		/// </summary>
		/// <returns></returns>
		IEnumerable<CancelReasonsItem> GetCancelReasons(string platform);

		/// <summary>
		/// 判断商户是否开通达达、饿百、美团
		/// </summary>
		/// <returns>设置达达主配送id为 sellerId_1 饿百主配送id为 sellerId_2 美团主配送id为 sellerId_3</returns>
		bool IsDistribution(out string platformDistribution);

		QueryPlatformConstantsResponeModel GetPlatformConstants(LogisticsPlatform platform);
	}
}
