using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 其他硬件设置 —— 读卡器: reading the member card in a loop (SystemSettingKey.CardReader_IsLoopReadCardNumber,
    /// read by the card reader box) and the reader's port (SystemSettingKey.CardDevicePort, read by the
    /// local device services).
    /// </summary>
    internal class CardReaderGroupViewModel
    {
        public CardReaderGroupViewModel(SystemSettingLoadEventArgs args, SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem(SystemSettingItemConstants.CardLoopRead.Localize("PeltaLin.SystemModule"), SystemSettingItemConstants.CardLoopRead)
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.CardReader_IsLoopReadCardNumber, false, "0");

            groupViewModel.AddSettingItem(SystemSettingItemConstants.CardDevicePortTitle.Localize("PeltaLin.SystemModule"), SystemSettingItemConstants.CardDevicePortTitle)
                .TextBox().DefaultResultStringHandler(SystemSettingKey.CardDevicePort, "");
        }
    }
}
