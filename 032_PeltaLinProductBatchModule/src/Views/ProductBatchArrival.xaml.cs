/*
 * Hosts the arrival-batch page for a ProductBatchArrivalViewModel. Once the page has loaded, it
 * hands the view model the page's navigation window service, without which the Back and Sure
 * commands do nothing.
 */
using PeltaLin.ProductBatchModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductBatchModule.Views
{
    /// <summary>
    /// ProductBatchArrival.xaml 的交互逻辑
    /// </summary>
    public partial class ProductBatchArrival : WindowPage
    {
        public ProductBatchArrival(ProductBatchArrivalViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            if (this.DataContext is ProductBatchArrivalViewModel vm)
            {
                vm.windowService = this.NavigationWindowService;
            }
        }
    }
}
