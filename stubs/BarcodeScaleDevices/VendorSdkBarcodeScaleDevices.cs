// Stand-ins for the barcode-scale drivers that talk to a scale through the maker's SDK library
// (AclasBarcodeScaleDevice, OnePlusOneBarcodeScaleDevice, BLSBarcodeScaleDevice), held in no part: the
// vendor libraries cannot be had. The scale tool maps them by manufacturer; each reports that the
// maker's library is not available and sends nothing.
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices
{
    public abstract class VendorSdkBarcodeScaleDevice : IBarcodeScaleDevice
    {
        protected abstract string Maker { get; }

        private string NotAvailable { get { return Maker + "条码秤驱动库不可用"; } }

        public bool DownloadPLU(ScaleDeviceSetting device, IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false)
        {
            msg = NotAvailable;
            return false;
        }

        public bool ClearPLU(string ip, int port)
        {
            return false;
        }

        public bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting, IEnumerable<HotkeyItem> hotkeys, out string msg)
        {
            msg = NotAvailable;
            return false;
        }
    }

    public class AclasBarcodeScaleDevice : VendorSdkBarcodeScaleDevice
    {
        protected override string Maker { get { return "顶尖"; } }
    }

    public class OnePlusOneBarcodeScaleDevice : VendorSdkBarcodeScaleDevice
    {
        protected override string Maker { get { return "壹佳一"; } }
    }

    public class BLSBarcodeScaleDevice : VendorSdkBarcodeScaleDevice
    {
        protected override string Maker { get { return "佰伦斯"; } }
    }
}
