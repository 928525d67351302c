/*
 * Group node for a product tag. It stores the tag and shows the tag's name, or the localized
 * default when the tag or its name is null or empty.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
namespace PeltaLin.ProductModule
{
    public class ProductTagCategoryNodeViewModel : GroupNodeViewModel
    {
        internal ProductTag productTag;
        public ProductTagCategoryNodeViewModel(ProductTag productTag, ProductCategorySelector productCategorySelector) : base(productTag?.name, productCategorySelector)
        {
            this.productTag = productTag;
        }
    }
}
