/*
 * Lays out the Chinese-food cart page in three regions (header, centre product area and left
 * column) and fills them through the owning page. RegisterAreas declares the three area names to
 * CurrentPage, and RenderView then sends each name to its panel and ignores any other name.
 * ViewBinding ignores its argument: it renders a new header view and model, configures the shared
 * product-selector model, then renders the selector in the centre. CurrentPage must be set before
 * either call, since both go through it.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.Views.ChildViews.ShoppingCartPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood
{
    public partial class ShoppingcartWPFLayout : UserControl, IWPFLayout
    {
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public ShoppingcartWPFLayout()
        {
            InitializeComponent();
        }

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.Shoppingcart_ProductArea, LayoutAreaName.Shoppingcart_Header, 
                LayoutAreaName.Shoppingcart_LeftArea);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // A screen 1366 wide or wider gets a 386-unit left column; a 1024-wide one gets 284.
            this.left.Width = constraint.Width >= 1366 ? 386 : 284;
            return base.MeasureOverride(constraint);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            switch (areaName)
            {
                case LayoutAreaName.Shoppingcart_Header:
                    this.DoRenderView(this.header, view, viewModel);
                    break;
                case LayoutAreaName.Shoppingcart_ProductArea:
                    this.DoRenderView(this.center, view, viewModel);
                    break;
                case LayoutAreaName.Shoppingcart_LeftArea:
                    this.DoRenderView(this.left, view, viewModel);
                    break;
            }
        }
        public void ViewBinding(object viewModel)
        {
            this.CurrentPage.RenderView(LayoutAreaName.Shoppingcart_Header, new ShoppingcartHeaderView(), new ChineseFoodShoppingCartHeaderViewModel());
            // These settings are made before rendering, so the selector is shown already
            // configured.
            CategoryProductSelectorViewModel.Current.ProductInput = new ChineseFoodProductInput();
            CategoryProductSelectorViewModel.Current.IsShowDelayedProduction = true;
            CategoryProductSelectorViewModel.Current.ShowRemark = true;
            this.CurrentPage.RenderView(LayoutAreaName.Shoppingcart_ProductArea, new CategoryProductSelector(), CategoryProductSelectorViewModel.Current);
        }
    }
}
