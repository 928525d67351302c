namespace PosTouch.ViewModels.GiftPackage
{
    /// <summary>
    /// The left panel of the gift-platter screen (GiftPlatterHeaderView, GiftPlatterLeftContentView); the views bind it, no member of it is read in any part.
    /// </summary>
    public class LeftDisplayViewModel : BaseWinFormViewModel<LeftDisplayViewModel>
    {
    }
}
