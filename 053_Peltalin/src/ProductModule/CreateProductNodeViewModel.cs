/*
 * Adds a "create product" tile to a category selector; it sets only a localized display name and
 * keeps the base class's empty click hooks.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule
{
    public class CreateProductNodeViewModel : NodeViewModel
    {
        public CreateProductNodeViewModel(ProductCategorySelector productCategorySelector)
            : base(productCategorySelector, ProductType.CreateProduct)
        {
            this.ProductName = "新建商品".Localize();
        }
    }
}
