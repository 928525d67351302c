/*
 * Splits the customer display into a store info area and a product cart area. It registers both
 * with the page and maps each area name to its named container. When a CustomerDisplayViewModel is
 * bound, it renders a new NewCustomerDisplayView and a new NewCustomerDisplayCartView that share
 * that view model. RegisterAreas and ViewBinding both use CurrentPage, so it must be assigned
 * before either is called.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.CustomerDisplay;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// NewCustomerDisplayLayout.xaml 的交互逻辑
    /// </summary>
    public partial class NewCustomerDisplayLayout : UserControl, IWPFLayout
    {
        public NewCustomerDisplayLayout()
        {
            InitializeComponent();

            // The background comes from packaged resources at construction, independent of any
            // view model.
            this.imgBackground.ImageSource = ResourceManager.GetImageSourceWithDefaultResources("Images.customerDisplayBg.png");
        }

        #region IWPFLayout 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.CustomerDisplayLayout_StoreInfo, LayoutAreaName.CustomerDisplayLayout_ProductCart);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Only the two registered area names render anything; any other name is ignored.
            switch (areaName)
            {
                case LayoutAreaName.CustomerDisplayLayout_StoreInfo:
                    this.DoRenderView(this.StoreInfo, view, viewModel);
                    break;
                case LayoutAreaName.CustomerDisplayLayout_ProductCart:
                    this.DoRenderView(this.ProductCart, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // A null or mismatched view model leaves the DataContext and both areas untouched.
            if (viewModel != null && viewModel is CustomerDisplayViewModel)
            {
                CustomerDisplayViewModel tempViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = tempViewModel;
                // Each binding creates fresh child views rather than reusing earlier instances.
                this.CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_StoreInfo, new NewCustomerDisplayView(), tempViewModel);
                this.CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_ProductCart, new NewCustomerDisplayCartView(), tempViewModel);
            }
        }

        #endregion
    }
}
