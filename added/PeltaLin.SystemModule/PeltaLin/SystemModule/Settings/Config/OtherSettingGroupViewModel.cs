using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 通用设置 —— 其他设置: the on-screen keyboard (SystemSettingKey.IsKeyboard, "1"/"0", read by the
    /// input boxes and the cashier screens).
    /// </summary>
    internal class OtherSettingGroupViewModel
    {
        public OtherSettingGroupViewModel(SystemSettingLoadEventArgs args, SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem("启用屏幕键盘".Localize("PeltaLin.SystemModule"), "启用屏幕键盘")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsKeyboard, false, "0");
        }
    }
}
