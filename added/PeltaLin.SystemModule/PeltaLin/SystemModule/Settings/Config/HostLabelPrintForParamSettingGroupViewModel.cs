/*
 * Adds one switch, for merging the labels of one order into a single print, to the settings group
 * passed in; the constructor does all the work and keeps no state.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 主机标签打印设置 —— 打印相关: merging the labels of one order
    /// (SystemSettingKey.IsMergerLabel, "1"/"0").
    /// </summary>
    public class HostLabelPrintForParamSettingGroupViewModel
    {
        public HostLabelPrintForParamSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            // The switch is stored under IsMergerLabel, with false and "0" passed as its defaults.
            groupViewModel.AddSettingItem("合并打印标签".Localize("PeltaLin.SystemModule"), "合并打印标签").Switch()
                .DefaultResultBoolToIntHandler(SystemSettingKey.IsMergerLabel, false, "0");
        }
    }
}
