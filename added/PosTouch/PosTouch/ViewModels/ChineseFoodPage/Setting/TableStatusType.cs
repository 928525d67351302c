namespace PosTouch.ViewModels.ChineseFoodPage.Setting
{
    /// <summary>
    /// Table states the table screen can show or hide (TableStatusSettingViewModel, TableDisplaySettingViewModel),
    /// in the order TableStatusSettingViewModel lists them.
    /// </summary>
    public enum TableStatusType
    {
        All,
        Idle,
        Opened,
        Ordered,
        PreSettled,
        ToBePaid,
        ToBeCleared,
        SelfService
    }
}
