using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 其他硬件设置 —— RFID餐牌 (kiosk, restaurant): the port of the meal plate reader (SystemSettingKey.RFIDDevicePort).
    /// </summary>
    internal class RFIDMealPlateGroupViewModel
    {
        public RFIDMealPlateGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem("RFID餐牌读卡器端口".Localize("PeltaLin.SystemModule"), "RFID餐牌读卡器端口")
                .TextBox().DefaultResultStringHandler(SystemSettingKey.RFIDDevicePort, "");
        }
    }
}
