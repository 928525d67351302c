using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 其他硬件设置 —— 监控视频字符叠加 (supermarket): the address of the video overlay box the till sends its
    /// sales to (SystemSettingKey.PosToMonitorIp / PosToMonitorPort, read by the PosToMonitorService).
    /// </summary>
    public class PosToMonitorGroupViewModel : SystemSettingGroupViewModel
    {
        public PosToMonitorGroupViewModel() : this("监控视频字符叠加", null)
        {
        }

        public PosToMonitorGroupViewModel(string caption, SystemSettingLoadEventArgs args) : base(caption, true)
        {
            AddSettingItem("IP".Localize("PeltaLin.SystemModule"), "IP")
                .TextBox().DefaultResultStringHandler(SystemSettingKey.PosToMonitorIp, "");
            AddSettingItem("端口".Localize("PeltaLin.SystemModule"), "端口")
                .TextBox().DefaultResultStringHandler(SystemSettingKey.PosToMonitorPort, "");
        }
    }
}
