/*
 * Hosts a single area whose content switches with the bound view model's Quantity. On binding it
 * renders a NewCustomerDisplayLayout. Then, on each Quantity change, it re-renders the area with a
 * CZCustomerDisplayLayout when the quantity is above zero, or with a new NewCustomerDisplayLayout
 * otherwise. Every nested layout receives the same CustomerDisplayViewModel, and CurrentPage must
 * be set before areas are registered or views rendered.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.CustomerDisplay;
using System;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// NewDisplayLayout.xaml 的交互逻辑
    /// </summary>
    public partial class NewDisplayLayout : UserControl, IWPFLayout
    {
        public NewDisplayLayout()
        {
            InitializeComponent();
        }

        #region IWPFLayout 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.NewDisplayLayout_NewSInfo);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Only NewDisplayLayout_NewSInfo is handled; other area names are ignored.
            switch (areaName)
            {
                case LayoutAreaName.NewDisplayLayout_NewSInfo:
                    this.DoRenderView(this.NewSInfo, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // Anything that is not a CustomerDisplayViewModel leaves this layout unbound.
            if (viewModel != null && viewModel is CustomerDisplayViewModel)
            {
                CustomerDisplayViewModel tempViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = tempViewModel;
                // The default layout is rendered first, before the Quantity trigger is attached.
                this.CurrentPage.RenderView(LayoutAreaName.NewDisplayLayout_NewSInfo, new NewCustomerDisplayLayout(), tempViewModel);
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.Quantity), () =>
                {
                    IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                    // Quantity is converted to decimal: 2 shows the CZ layout, while 0 or a
                    // negative value restores the default layout.
                    if (Convert.ToDecimal(tempViewModel.Quantity) > 0)
                        this.CurrentPage.RenderView(LayoutAreaName.NewDisplayLayout_NewSInfo, new CZCustomerDisplayLayout(), tempViewModel);
                    else
                        this.CurrentPage.RenderView(LayoutAreaName.NewDisplayLayout_NewSInfo, new NewCustomerDisplayLayout(), tempViewModel);

                }, true);
            }
        }

        #endregion
    }
}
