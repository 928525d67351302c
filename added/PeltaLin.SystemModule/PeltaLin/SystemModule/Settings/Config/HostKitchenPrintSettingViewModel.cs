using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 厨打设置 of the kiosk: whether the kitchen tickets go through the cloud kitchen printers
    /// (SystemSettingKey.KitchenPrinterIsCloud, "1"/"0", read by the print data provider).
    /// </summary>
    internal class HostKitchenPrintSettingViewModel
    {
        public HostKitchenPrintSettingViewModel(SystemSettingGroupViewModel groupViewModel, SystemSettingLoadEventArgs args)
        {
            groupViewModel.AddSettingItem("云厨打".Localize("PeltaLin.SystemModule"), "云厨打")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.KitchenPrinterIsCloud, false, "0");
        }
    }
}
