using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The till's sell-off list (held in no part; 074 SellOffWindow shows it and the cart's stock rule,
    /// SearchProductHelper, asks it which products are sold off): one shared instance; products picked in the
    /// window's product selector join the list once; SellOffProductUids are the products the catalogue marks
    /// as sold off. It sits below the exe's screens (no WPF type) so that the cart reaches it.
    /// </summary>
    public class SellOffViewModel
    {
        private static readonly SellOffViewModel instance = new SellOffViewModel();

        private readonly List<Product> sellOffProducts = new List<Product>();

        private SellOffViewModel()
        {
        }

        public static SellOffViewModel Current()
        {
            return instance;
        }

        /// <summary>The window showing the list (the exe's SellOffWindow).</summary>
        public object SellOffWindow { get; set; }

        /// <summary>The products the catalogue marks as sold off.</summary>
        public List<long> SellOffProductUids { get; set; }

        /// <summary>Reads the sold-off products as the window opens.</summary>
        public void InitData()
        {
            RefreshSellOffProductUids();
        }

        /// <summary>Empties the list of products picked in this visit of the window.</summary>
        public void ClearCache()
        {
            sellOffProducts.Clear();
        }

        /// <summary>Adds a picked product to the list, once.</summary>
        public void AddProduct(Product p)
        {
            if (p == null || sellOffProducts.Any(item => item.uId == p.uId))
            {
                return;
            }
            sellOffProducts.Add(p);
        }

        public void RefreshSellOffProductUids()
        {
            var repos = ObjectsContainer.GetObject<IProductRepository>();
            SellOffProductUids = repos.GetSellOffProductByCate()?.Select(p => p.uId).ToList();
        }
    }
}
