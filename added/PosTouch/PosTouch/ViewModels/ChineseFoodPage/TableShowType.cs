namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>How the tables of a state filter are shown (TableFilterViewModel.TableShowType).</summary>
    public enum TableShowType
    {
        /// <summary>The plain table tiles.</summary>
        Normol
    }
}
