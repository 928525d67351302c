namespace PeltaLin.SystemModule.Settings.Config.BiaoHuaJianKDSetting
{
    /// <summary>
    /// The printer list of the cake decorating room (BiaoHuaJianKDSPrintListSettingViewModel), shown
    /// as the kitchen printer list.
    /// </summary>
    public class BiaoHuaJianKdsView : KitchenPrintListSettingView
    {
    }
}
