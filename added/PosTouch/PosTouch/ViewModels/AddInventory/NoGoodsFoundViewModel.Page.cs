using PosTouch.Views;

namespace PosTouch.ViewModels.AddInventory
{
    /// <summary>The page's view model (NoGoodsFoundPage shows it).</summary>
    public partial class NoGoodsFoundViewModel : IViewModel
    {
        public IViewLocator ViewLocator { get; set; }
    }
}
