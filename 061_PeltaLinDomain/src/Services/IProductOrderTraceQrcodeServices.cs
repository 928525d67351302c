using System.Collections.Generic;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services
{
	/// <summary>
	/// 产品单>>>溯源码绑定服务。
	/// </summary>
	public interface IProductOrderTraceQrcodeServices : IBaseServices
	{
		/// <summary>
		/// 根据产品单号绑定溯源码产品。
		/// </summary>
		bool BindOrder(string orderSn, IEnumerable<long> qrcodeIds, out string msg);

		/// <exclude>
		/// BCP 专用方法，开放平台、POSAPP 请勿使用。
		/// </exclude>
		bool BindOrder(string orderSn, IEnumerable<long> qrcodeIds, IEnumerable<long> settingProductIds, out string msg);
	}
}
