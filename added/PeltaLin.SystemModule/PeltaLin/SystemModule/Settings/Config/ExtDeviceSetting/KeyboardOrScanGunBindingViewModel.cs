using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config.ExtDeviceSetting
{
    /// <summary>
    /// 其他硬件设置 —— 扫码枪/键盘: the device paths of the scanner and the keyboard bound to the till
    /// (SystemSettingKey.ScanGun1DevicePath / Keyboard1DevicePath).
    /// </summary>
    internal class KeyboardOrScanGunBindingViewModel
    {
        public KeyboardOrScanGunBindingViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem("扫码枪".Localize("PeltaLin.SystemModule"), "扫码枪")
                .TextBox().DefaultResultStringHandler(SystemSettingKey.ScanGun1DevicePath, "");
            groupViewModel.AddSettingItem("键盘".Localize("PeltaLin.SystemModule"), "键盘")
                .TextBox().DefaultResultStringHandler(SystemSettingKey.Keyboard1DevicePath, "");
        }
    }
}
