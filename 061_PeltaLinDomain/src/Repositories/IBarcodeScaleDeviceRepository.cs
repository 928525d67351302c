/*
 * Manages barcode scale device settings. Devices can be listed (with IsAutoTransfer false by
 * default), added, updated, or deleted singly or all at once. The hotkey setting is read per
 * device type, and its font size is updated with the device type passed as int.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IBarcodeScaleDeviceRepository
    {
        IEnumerable<ScaleDeviceSetting> GetDevices(bool IsAutoTransfer = false);
        ScaleDeviceHotkeySetting GetHotkeySetting(BarcodeScaleDeviceType deviceType);

        bool UpdateDevice(ScaleDeviceSetting setting);
        bool UpdateFontSizeofScaleDeviceHotkeySetting(int size, int deviceType);

        bool AddDevice(ScaleDeviceSetting setting);

        bool DeleteDevice(ScaleDeviceSetting setting);

        bool DeleteAllDevice();
    }
}
