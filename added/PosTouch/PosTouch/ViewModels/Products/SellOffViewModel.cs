using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.Views.ChildViews.Products;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The till's sell-off list (held in no part; 074 SellOffWindow shows it and the product
    /// search asks it which products are sold off): one shared instance; products picked in the
    /// window's product selector join the list once; SellOffProductUids are the products the
    /// catalogue marks as sold off.
    /// </summary>
    public class SellOffViewModel : BaseWPFViewModel<SellOffViewModel>
    {
        private static readonly SellOffViewModel instance = new SellOffViewModel();

        private SellOffViewModel()
        {
            SellOffItemViewModels = new ObservableCollection<SellOffItemDetailItemViewModel>();
        }

        public static SellOffViewModel Current()
        {
            return instance;
        }

        /// <summary>The window showing the list.</summary>
        public SellOffWindow SellOffWindow { get; set; }

        /// <summary>The products picked for sell-off in this visit of the window.</summary>
        public ObservableCollection<SellOffItemDetailItemViewModel> SellOffItemViewModels { get; private set; }

        /// <summary>The products the catalogue marks as sold off.</summary>
        public List<long> SellOffProductUids { get; set; }

        /// <summary>Reads the sold-off products as the window opens.</summary>
        public void InitData()
        {
            RefreshSellOffProductUids();
        }

        /// <summary>Empties the list of picked products.</summary>
        public void ClearCache()
        {
            SellOffItemViewModels.Clear();
        }

        /// <summary>Adds a picked product to the list, once.</summary>
        public void AddProduct(Product p)
        {
            if (p == null || SellOffItemViewModels.Any(item => item.ProductUid == p.uId))
            {
                return;
            }
            SellOffItemViewModels.Add(new SellOffItemDetailItemViewModel(p));
        }

        public void RefreshSellOffProductUids()
        {
            var repos = ObjectsContainer.GetObject<IProductRepository>();
            SellOffProductUids = repos.GetSellOffProductByCate()?.Select(p => p.uId).ToList();
        }
    }
}
