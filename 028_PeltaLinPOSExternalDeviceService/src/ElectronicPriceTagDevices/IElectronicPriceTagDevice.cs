using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices {
	/// <summary>
	/// 电子价签设备控制接口。
	/// </summary>
	public interface IElectronicPriceTagDevice {
		/// <summary>
		/// 同步下载商品。根据设置以及指定的商品数据下载到设备。
		/// </summary>
		/// <param name="settings">设置内容。</param>
		/// <param name="products">同步的商品列表。</param>
		/// <param name="msg">消息。</param>
		/// <returns>成功与否。</returns>
		bool DownloadProducts(IDictionary<ElectronicPriceTagDeviceSettingKey, string> settings, IEnumerable<ElectronicPriceTagItem> products, out string msg);
	}
}
