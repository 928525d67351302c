/*
 * Declares a read that returns every WxCardConfig entry as a list.
 */
namespace PeltaLin.Domain.Repositories
{
	using System.Collections.Generic;
	using Objects;

	public interface IWxCardConfigRepository
	{
		/// <summary>
		/// 获取卡券二维码配置数据
		/// </summary>
		/// <returns></returns>
		List<WxCardConfig> GetAll();
	}
}
