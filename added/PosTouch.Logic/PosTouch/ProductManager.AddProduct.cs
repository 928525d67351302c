using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    internal static partial class ProductManager
    {
        /// <summary>
        /// A product created at the till (and accepted by the store) is written into the till's
        /// product table, so it can be sold at once.
        /// </summary>
        internal static bool AddProduct(Product product)
        {
            if (product == null)
            {
                return false;
            }
            return ObjectsContainer.GetObject<IProductRepository>().AddProductList(new List<Product> { product });
        }
    }
}
