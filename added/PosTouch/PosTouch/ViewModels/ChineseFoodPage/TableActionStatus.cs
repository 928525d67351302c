namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The table action the restaurant floor is in: none (a tap opens the table), choosing the table to move
    /// to (PreHuanTai), or confirming the move (HuanTaiConfirm).
    /// </summary>
    public enum TableActionStatus
    {
        None = 0,
        PreHuanTai = 1,
        HuanTaiConfirm = 2
    }
}
