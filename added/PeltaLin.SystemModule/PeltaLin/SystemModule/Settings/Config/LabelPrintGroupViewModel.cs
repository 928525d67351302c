using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 主机标签打印设置 —— 连接设置: the host's label printer connection (the network label
    /// printer's address, SystemSettingKey.LabelPrinterIP).
    /// </summary>
    public class LabelPrintGroupViewModel
    {
        public LabelPrintGroupViewModel(SystemSettingLoadEventArgs args, SystemSettingGroupViewModel groupViewModel)
        {
            Args = args;
            groupViewModel.AddSettingItem("标签打印机IP".Localize("PeltaLin.SystemModule"), "标签打印机IP").TextBox()
                .DefaultResultStringHandler(SystemSettingKey.LabelPrinterIP, "");
        }

        public SystemSettingLoadEventArgs Args { get; private set; }
    }
}
