using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 厨打设置: the kitchen tickets on the receipt printer (SystemSettingKey.IsKitchenPrintUseTicketPrintDevice,
    /// read by the kitchen ticket controller) and the kitchen tickets of a prepared table
    /// (SystemSettingKey.PrepareIsKitchenPrint, "1" by default, read by the table screens).
    /// </summary>
    internal class KitchenPrintSettingViewModel
    {
        public KitchenPrintSettingViewModel(SystemSettingGroupViewModel groupViewModel, SystemSettingLoadEventArgs args)
        {
            groupViewModel.AddSettingItem("厨房小票和收银小票共用同一台打印机".Localize("PeltaLin.SystemModule"), "厨房小票和收银小票共用同一台打印机")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsKitchenPrintUseTicketPrintDevice, false, "0");

            groupViewModel.AddSettingItem("预定桌台打印厨房小票".Localize("PeltaLin.SystemModule"), "预定桌台打印厨房小票")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.PrepareIsKitchenPrint, false, "1");
        }
    }
}
