/*
 * Barcode scale operations: sending PLU products or hotkeys to a configured device, with any
 * failure text returned through msg, and clearing PLUs by address and port.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    public interface IBarcodeScaleDevice
    {
        bool DownloadPLU(ScaleDeviceSetting device, IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false);
        bool ClearPLU(string ip, int port);

        bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting,
            IEnumerable<HotkeyItem> hotkeys, out string msg);
    }
}
