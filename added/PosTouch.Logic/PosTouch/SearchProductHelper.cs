using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;

namespace PosTouch
{
    /// <summary>
    /// The stock rule of 074's SearchProductHelper (SearchProductHelper.cs, left out: the rest of
    /// it searches through the exe's screens) that the cart calls.
    /// </summary>
    internal static class SearchProductHelper
    {
        /// <summary>
        /// Whether a product short of stock is limited for selling: so it is when the store bans
        /// sales below zero stock, or when the product is sold off (沽清: its cate row has
        /// sellState 1, the list the sell-off screen's SellOffViewModel.SellOffProductUids reads).
        /// productStock carries the product's stock and buy price. (The part's KA exception and its
        /// unpacking of case products need ProductAttribute9 and CaseProductItemForRetailManager,
        /// which are held in no part or left out.)
        /// </summary>
        internal static bool CheckLimitedStockForProduct(Product product, decimal qty, out ProductStock productStock, string operateType = "SELL")
        {
            productStock = new ProductStock()
            {
                productUid = product.uId,
                buyPrice = product.buyPrice,
                stock = product.stock,
            };

            return InstanceFactory.Current.GetInstance<IUserOptionRepository>().Get().DisableSaleWithStockBelowZero()
                || InstanceFactory.Current.GetInstance<IProductRepository>().GetProductUidsWithSellOff()?.Contains(product.uId) == true;
        }
    }
}
