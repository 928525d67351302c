using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    /// <summary>Whether a cart line sells a weighed product (as GiftPlatterItem reads it).</summary>
    public partial class V_TicketItem
    {
        /// <summary>Read from the product repository on every access; not part of the line's data.</summary>
        public bool IsWeighProduct
        {
            get
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                return productRepository != null && productRepository.IsWeighProduct(ProductUId);
            }
        }
    }
}
