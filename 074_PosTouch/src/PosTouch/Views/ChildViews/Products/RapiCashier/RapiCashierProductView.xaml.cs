/*
 * Binds a product view model as DataContext and, on each layout arrange pass, resizes that model's
 * pager so one page fills the height the control is given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Products;


namespace PosTouch.Views.ChildViews.Products.RapiCashier
{
    public partial class RapiCashierProductView : UserControl, IWPFView
    {
        ProductRapiCashierViewModel tempViewModel;
        public RapiCashierProductView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(Object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is ProductRapiCashierViewModel)
            {
                tempViewModel = viewModel as ProductRapiCashierViewModel;
                this.DataContext = tempViewModel;
            }
        }

        /// <summary>
        /// Subtracts a fixed 112 units of height, fits rows of 68 into the rest and shows two items
        /// per row; for example, height 600 gives (600-112)/68 = 7 rows and a PageSize of 14.
        /// Heights up to 179 give no full row and leave PageSize unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (tempViewModel != null && finalSize.Height - 48 - 56 - 8 > 0)
            {
                int maxLines = (int)((finalSize.Height - 48 - 56 - 8) / 68);
                if (maxLines > 0)
                    tempViewModel.Pager.PageSize = maxLines * 2;
            }
            return base.ArrangeOverride(finalSize);
        }
    }


   
}
