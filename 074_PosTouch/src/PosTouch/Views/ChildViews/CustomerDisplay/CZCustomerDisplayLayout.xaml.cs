/*
 * Lays out the customer display as a control with a store-info panel and a product-cart panel.
 * RegisterAreas tells CurrentPage about both areas, and RenderView sends each area name to its
 * panel. ViewBinding sets the data context and asks the page to fill both areas with the same view
 * model. The cart area's view depends on whether the repository reports the view model's product
 * as a weigh product.
 */
namespace PosTouch.Views.ChildViews.CustomerDisplay
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	using PeltaLin.Domain.Objects;
	using PeltaLin.Domain.Repositories;
	using PeltaLin.Infrastructure;

	using PosTouch.ViewModels.CustomerDisplay;

	public partial class CZCustomerDisplayLayout : UserControl, IWPFLayout
	{
		public CZCustomerDisplayLayout()
		{
			InitializeComponent();
			// Runs after InitializeComponent, because imgBackground exists only once the XAML has
			// loaded.
			this.imgBackground.ImageSource = ResourceManager.GetImageSourceWithDefaultResources(@"Images.customerDisplayBg.png");
		}

		public IPage CurrentPage { get; set; }
		public IViewLocator ViewLocator { get; set; }

		public void RegisterAreas()
		{
			// CurrentPage must be set before this call; both area names are registered together.
			CurrentPage.RegisterArea(this, LayoutAreaName.CustomerDisplayLayout_StoreInfo, LayoutAreaName.CustomerDisplayLayout_ProductCart);

		}
		public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
		{
			// Any other area name falls through, and nothing is rendered.
			switch (areaName)
			{
				case LayoutAreaName.CustomerDisplayLayout_StoreInfo:
					this.DoRenderView(StoreInfo, view, viewModel);
					break;
				case LayoutAreaName.CustomerDisplayLayout_ProductCart:
					this.DoRenderView(ProductCart, view, viewModel);
					break;
			}
		}

		public void ViewBinding(object viewModel)
		{
			// Other view model types are ignored, and the data context and both areas are left
			// unchanged.
			if (viewModel != null && viewModel is CustomerDisplayViewModel)
			{
				CustomerDisplayViewModel customerViewModel = viewModel as CustomerDisplayViewModel;
				this.DataContext = customerViewModel;
				CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_StoreInfo
					, new CZCustomerDisplayCartView()
					, customerViewModel);

				IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
				if (productRepository.IsWeighProduct(customerViewModel.productUid))
				{
					CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_ProductCart
					, new CZCustomerDisplayView()
					, customerViewModel);
				}
				else 
				{
					CurrentPage.RenderView(LayoutAreaName.CustomerDisplayLayout_ProductCart
					, new FCZCustomerDisplayView()
					, customerViewModel);
				}
			}
		}
	}
}
