using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The sell-off quantity of one product (held in no part; 074 SellOffItemDetailWindow,
    /// DefaultProductWindow and MultiSpecsProductWindow show it): a product of a series of specs
    /// lists one row per spec, any other product has its single row.
    /// </summary>
    public class SellOffItemDetailViewModel : BaseWPFViewModel<SellOffItemDetailViewModel>
    {
        public SellOffItemDetailViewModel(Product p)
        {
            var series = ObjectsContainer.GetObject<IProductRepository>().GetSeriesPoductList(p.barcode, p.attribute5)?.ToList();
            if (series != null && series.Count > 1)
            {
                IsShowSpec = true;
                SellOffItemDetailItems = new ObservableCollection<SellOffItemDetailItemViewModel>(series.Select(product => new SellOffItemDetailItemViewModel(product)));
            }
            else
            {
                SingleSellOffItemDetailItem = new SellOffItemDetailItemViewModel(p);
            }
        }

        /// <summary>The window showing this product.</summary>
        public Window SellOffItemDetailWindow { get; set; }

        /// <summary>True when the product is one of a series of specs, listed row by row.</summary>
        public bool IsShowSpec { get; private set; }

        public ObservableCollection<SellOffItemDetailItemViewModel> SellOffItemDetailItems { get; private set; }

        public SellOffItemDetailItemViewModel SingleSellOffItemDetailItem { get; private set; }
    }
}
