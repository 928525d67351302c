/*
 * Builds the small-size customer display. It works like the full-size layout: it has the same
 * background image, registers the same two area names, and maps them in RenderView to StoreInfo
 * and ProductCart. The difference is that ViewBinding fills the store-info area with
 * CustomerDisplaySmallSizeView. The cart area still uses CustomerDisplayCartView. CurrentPage must
 * be assigned before RegisterAreas or ViewBinding is called.
 */
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.CustomerDisplay;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// Interaction logic for CustomerDisplaySmallSizeLayout.xaml
    /// </summary>
    public partial class CustomerDisplaySmallSizeLayout : UserControl, IWPFLayout
    {
        public CustomerDisplaySmallSizeLayout()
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
            // Unrecognised area names are ignored.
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
            if (viewModel != null && viewModel is CustomerDisplayViewModel)
            {
                CustomerDisplayViewModel cdViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = cdViewModel;
                // Both child views are new instances that share the same cdViewModel. Calling
                // ViewBinding again therefore builds fresh views instead of reusing earlier ones.
                CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_StoreInfo, new CustomerDisplaySmallSizeView(), cdViewModel);
                CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_ProductCart, new CustomerDisplayCartView(), cdViewModel);
            }
        }
        #endregion
    }
}
