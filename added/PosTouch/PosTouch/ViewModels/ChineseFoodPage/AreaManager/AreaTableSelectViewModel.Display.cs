namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager
{
    public partial class AreaTableSelectViewModel
    {
        /// <summary>The table background mode changed: the tiles of the page are drawn again.</summary>
        public void RefreshTableMainBackgroundMode()
        {
            Tables?.Refresh(false);
        }
    }
}
