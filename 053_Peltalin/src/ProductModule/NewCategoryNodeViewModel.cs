/*
 * Group node for adding a new category: it shows a fixed localized caption and overrides OnSelect
 * to do nothing, so selecting it loads no products.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
namespace PeltaLin.ProductModule
{
    public class NewCategoryNodeViewModel : GroupNodeViewModel
    {
        private static readonly string CATEGORY_NAME = LocalizeExtensions.Localize("Key_新增分类", "新增分类");        

        public NewCategoryNodeViewModel(ProductCategorySelector productCategorySelector) : base(CATEGORY_NAME, productCategorySelector)
        {
        }

        public override void OnSelect()
        {
        }
    }
}
