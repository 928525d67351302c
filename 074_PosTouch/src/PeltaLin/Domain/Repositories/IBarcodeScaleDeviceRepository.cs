/*
 * Declares storage for barcode scale device settings and per-device-type hotkey settings, with
 * device add, update and delete reported as bool.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PeltaLin.Domain.Repositories
{
    public interface IBarcodeScaleDeviceRepository
    {
        /// <summary>
        /// IsAutoTransfer defaults to false when omitted.
        /// </summary>
        IEnumerable<ScaleDeviceSetting> GetDevices(bool IsAutoTransfer = false);
        ScaleDeviceHotkeySetting GetHotkeySetting(BarcodeScaleDeviceType deviceType);
        bool UpdateDevice(ScaleDeviceSetting setting);
        /// <summary>
        /// Takes the device type as a plain int, whereas GetHotkeySetting takes a
        /// BarcodeScaleDeviceType.
        /// </summary>
        bool UpdateFontSizeofScaleDeviceHotkeySetting(int size, int deviceType);

        bool AddDevice(ScaleDeviceSetting setting);
        bool DeleteDevice(ScaleDeviceSetting setting);
    }
}
