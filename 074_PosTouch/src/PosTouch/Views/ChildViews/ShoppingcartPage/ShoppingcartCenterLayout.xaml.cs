/*
 * Lays out the shopping cart centre as two areas, products and menu, and decides which views fill
 * them. ViewBinding picks the menu view from the bound model and the industry settings in
 * PosClientContext, then asks CurrentPage to render both areas. RenderView places each incoming
 * view into the content or menu control by area name.
 */
using PeltaLin.Domain.Objects;
using PosTouch.Views.ChildViews.AI.ProductRecognition;
using PosTouch.Views.ChildViews.MenuViews;
using PosTouch.Views.ChildViews.Products;
using PosTouch.Views.ChildViews.ShoppingCartPage;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Menus;
using PosTouch.ViewModels.Products;
using PosTouch.ViewModels.Products.AIProduct;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// ShoppingcartCenterLayout.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingcartCenterLayout : UserControl,IWPFLayout
    {
        public ShoppingcartCenterLayout()
        {
            InitializeComponent();
        }

        #region IWPFLayout 成员

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void RegisterAreas()
        {
            // Registers exactly the two area names that RenderView handles.
            CurrentPage.RegisterArea(this, LayoutAreaName.Shoppingcart_ProductArea, LayoutAreaName.Shoppingcart_MenuArea);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            switch (areaName)
            {
                case LayoutAreaName.Shoppingcart_ProductArea :
                    this.DoRenderView(content, view, viewModel); 
                    break;
                case LayoutAreaName.Shoppingcart_MenuArea :
                    this.DoRenderView(menu, view, viewModel);
                    // The menu control is made visible only when a view is rendered into it.
                    menu.Visibility = Visibility.Visible;
                    break;
                // Any other area name is ignored without error.
                default:
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == CategoryProductSelectorViewModel.Current)
            {
                IWPFView cView = null;
                // For the category selector model, DremcorV3 or the DremcorMenu second version
                // gets the scale panel, MengDianPro gets no menu view, and every other version
                // gets ShortcutMenus; both menu views share ShortcutMenuViewModel.Current.
                if (PosClientContext.IndustryVersion == IndustryVersion.DremcorV3 || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.DremcorMenu)
                {
                    cView = new ElectronicScalePanel();
                }
                else if (PosClientContext.IndustryVersion != IndustryVersion.MengDianPro)
                {
                    cView = new ShortcutMenus();
                }
                if (cView != null) CurrentPage.RenderView(LayoutAreaName.Shoppingcart_MenuArea, cView, ShortcutMenuViewModel.Current);
            }
            else
            {
                // Any other model gets the learn buttons, bound to the camera view model
                // singleton.
                CurrentPage.RenderView(LayoutAreaName.Shoppingcart_MenuArea, new LearnButtonsView(), ProductImageRecognitionCameraViewModel.Current);
            }
            // Runs on both branches; if viewModel is not an IViewModel, the cast yields null and
            // that null is what gets rendered with.
            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_ProductArea, new CategoryProductSelector(), viewModel as IViewModel);
        }
        #endregion
    }
}
