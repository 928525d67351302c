/*
 * Category node for pass products, built from a Category entity or, with no entity, under a
 * localized default caption.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
namespace PeltaLin.ProductModule
{
    public class PassProductCategoryNodeViewModel : CategoryNodeViewModel
    {
        private static readonly string DEFAULT_PASS_PRODUCT_CATEGORY_NAME = LocalizeExtensions.Localize("Key_次卡", "次卡");
        public PassProductCategoryNodeViewModel(ProductCategorySelector productCategorySelector) : base(DEFAULT_PASS_PRODUCT_CATEGORY_NAME, productCategorySelector)
        {            
        }
        public PassProductCategoryNodeViewModel(Category category, ProductCategorySelector productCategorySelector) : base(category, productCategorySelector)
        {
        }

        /// <summary>
        /// 是否具有子类目
        /// </summary>
        public override bool HasChild
        {
            get
            {
                // Same rule as the base class, but the null check comes first. A text-only node
                // therefore returns false before the setting is read.
                return Category != null && !settingRepository.EqualsValue(SystemSettingKey.EnableDishAttribute, "1") && Category.IsParentNode;
            }
        }
    }
}
