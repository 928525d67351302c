using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// The details of a pass card on sale (held in no part; written from PassProductRechargeItem, which shows it in
    /// the recharge detail page): its name, price and the products it covers with their times.
    /// </summary>
    public class PassProductDetailViewModel : Bindable
    {
        public PassProductDetailViewModel(PassProduct passProduct)
        {
            PassProduct = passProduct;
        }

        public PassProduct PassProduct { get; private set; }

        public string Name => PassProduct?.Description;

        public decimal Price => PassProduct?.Price ?? 0m;

        /// <summary>The card's products, "name×times" each.</summary>
        public IEnumerable<string> Items
        {
            get
            {
                return PassProduct?.passProductItems?.Select(o => o.ProductName + "×" + o.Times).ToList() ?? new List<string>();
            }
        }
    }
}
