using PosTouch.Views;

namespace PosTouch.ViewModels
{
    public partial class CategoryProductSelectorViewModel
    {
        /// <summary>The page the selector is shown on (the leisure product area picks its header by the page size).</summary>
        public IWinFormPage CurrentPage { get; set; }
    }
}
