/*
 * Builds the full-size customer display. The constructor loads the background image, and
 * RegisterAreas declares two named areas on CurrentPage. ViewBinding then asks CurrentPage to fill
 * those areas with new child views bound to one view model. RenderView maps an area name to the
 * StoreInfo or ProductCart element. CurrentPage must be set before RegisterAreas or ViewBinding
 * runs, because both dereference it.
 */
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.CustomerDisplay;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// Interaction logic for CustomerDisplayLayout.xaml
    /// </summary>
    public partial class CustomerDisplayLayout : UserControl, IWPFLayout
    {
        public CustomerDisplayLayout()
        {
            InitializeComponent();
            imgBackground.ImageSource = ResourceManager.GetImageSourceWithDefaultResources("Images.customerDisplayBg.png");
        }

        #region IWPFLayout 成员
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.CustomerDisplayLayout_StoreInfo,
                                     LayoutAreaName.CustomerDisplayLayout_ProductCart);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Any name other than the two registered areas reaches default, and nothing is
            // rendered.
            switch (areaName)
            {
                case LayoutAreaName.CustomerDisplayLayout_StoreInfo:
                    this.DoRenderView(StoreInfo, view, viewModel);
                    break;
                case LayoutAreaName.CustomerDisplayLayout_ProductCart:
                    this.DoRenderView(ProductCart, view, viewModel);
                    break;
                default:
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // Any argument that is not a CustomerDisplayViewModel leaves the layout unbound, and
            // no child views are created.
            if (viewModel != null && viewModel is CustomerDisplayViewModel)
            {
                CustomerDisplayViewModel cdViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = cdViewModel;
                // Each call builds a new child view. Both areas get the same cdViewModel, so the
                // store info and the cart show one shared state.
                CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_StoreInfo, new CustomerDisplayView(),
                                       cdViewModel);
                CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_ProductCart,
                                       new CustomerDisplayCartView(), cdViewModel);
            }
        }
        #endregion
    }
}
