/*
 * Registers one switch item, bound to the PrintUseNew system setting key, on a print settings
 * group; all the work happens in the constructor.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.Domain.Objects;
using PeltaLin.SystemModule;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 打印设置
    /// </summary>
    public class PrintSettingGroupViewModel
    {
        /// <summary>
        /// Construction itself does the registration, so building this twice for the same group
        /// calls AddSettingItem twice.
        /// </summary>
        public PrintSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            //是否使用新版主机打印指令
            groupViewModel.AddSettingItem("是否使用新版主机打印指令".Localize("PeltaLin.SystemModule"), "是否使用新版主机打印指令").Switch()
                .DefaultResultBoolToIntHandler(SystemSettingKey.PrintUseNew, false, "0");
        }
    }
}
