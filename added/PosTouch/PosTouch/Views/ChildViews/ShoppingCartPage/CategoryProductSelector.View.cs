namespace PosTouch.Views.ChildViews.ShoppingCartPage
{
    /// <summary>
    /// The selector as a view of the selling page's layouts (ShoppingcartCenterLayout renders it in
    /// its product area with the page's CategoryProductSelectorViewModel).
    /// </summary>
    public partial class CategoryProductSelector : IWPFView
    {
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            DataContext = viewModel;
        }
    }
}
