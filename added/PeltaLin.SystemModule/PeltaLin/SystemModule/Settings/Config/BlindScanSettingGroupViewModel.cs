using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 通用设置 —— 盲扫设置: whether a barcode scanned while no input box has the focus is taken
    /// (SystemSettingKey.BlindScan, "1"/"0").
    /// </summary>
    internal class BlindScanSettingGroupViewModel
    {
        public BlindScanSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem("响应盲扫".Localize("PeltaLin.SystemModule"), "响应盲扫")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.BlindScan, false, "1");
        }
    }
}
