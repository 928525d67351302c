/*
 * Sends product items to electronic price tags using settings keyed by
 * ElectronicPriceTagDeviceSettingKey, returning success and any message in msg.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    public interface IElectronicPriceTagDevice
    {
        /// <summary>
        /// 下载产品资料到电子价签
        /// </summary>
        bool DownloadProducts(IDictionary<ElectronicPriceTagDeviceSettingKey, string> settings,
            IEnumerable<ElectronicPriceTagItem> products, out string msg);
    }
}
