using PeltaLin.Domain.Events;

namespace PeltaLin.SystemModule.Settings.Config.BiaoHuaJianKDSetting
{
    /// <summary>
    /// 裱花间打印设置: the printers of the cake decorating room, listed and saved as the kitchen
    /// printers are (the account's printers).
    /// </summary>
    public class BiaoHuaJianKDSPrintListSettingViewModel : KitchenPrintListSettingViewModel
    {
        public BiaoHuaJianKDSPrintListSettingViewModel() : this(null)
        {
        }

        public BiaoHuaJianKDSPrintListSettingViewModel(SystemSettingLoadEventArgs args) : base(args)
        {
        }
    }
}
