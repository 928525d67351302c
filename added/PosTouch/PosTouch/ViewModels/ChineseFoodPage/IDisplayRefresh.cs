namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// A table screen whose cached background brushes are rebuilt after the table background mode changes
    /// (ChineseFoodSpaceManageViewModel, AreaTableSelectViewModel).
    /// </summary>
    public interface IDisplayRefresh
    {
        void RefreshTableMainBackgroundMode();
    }
}
