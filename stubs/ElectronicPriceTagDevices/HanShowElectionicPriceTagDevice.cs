// Stand-in for the HanShow electronic price tag device (PeltaLin.POSExternalDeviceServiceFramework.
// ElectronicPriceTagDevices.Devices.HanShowElectionicPriceTagDevice), held in no part: the vendor's tag
// platform cannot be had. ElectronicPriceTagDeviceFactory creates it for the HanShow device type; a download
// reports that the tag platform cannot be reached and sends nothing.
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices.Devices
{
    public class HanShowElectionicPriceTagDevice : IElectronicPriceTagDevice
    {
        public bool DownloadProducts(IDictionary<ElectronicPriceTagDeviceSettingKey, string> settings,
            IEnumerable<ElectronicPriceTagItem> products, out string msg)
        {
            msg = "电子价签平台无法连接！";
            return false;
        }
    }
}
