using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Barcode scales.
    /// </summary>
    public interface IBarcodeScaleDeviceServices
    {
        /// <summary>
        /// 根据具体品牌获取对象
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        IBarcodeScaleDevice GetDevice(ScaleDeviceSetting device);
        /// <summary>
        /// 根据addr and hotkey 测试出hotkeystyle式样
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        IEnumerable<HotkeyItem> AutoFormatHotkey(ScaleDeviceSetting device);

        /// <summary>
        /// AutoTransfer hotkey
        /// </summary>
        /// <returns></returns>
        bool AutoTransferToDevices(out string msg);
    }
}
