/*
 * Declares barcode scale handling: it resolves a device from its setting, builds hotkey items for
 * it, transfers data to the devices, and backs up and restores.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PeltaLin.Domain.Services
{
    public interface IBarcodeScaleDeviceServices
    {
        IBarcodeScaleDevice GetDevice(ScaleDeviceSetting device);
        IEnumerable<HotkeyItem> AutoFormatHotkey(ScaleDeviceSetting device);
        bool AutoTransferToDevices(out string msg);
        void Backup();
        void Restore();
    }
}
