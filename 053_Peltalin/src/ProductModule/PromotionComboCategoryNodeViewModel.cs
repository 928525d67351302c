/*
 * Group node for promotion combos, in two forms. One wraps a single PromotionComboCategory and
 * shows its name. The other is a top-level combo group under a localized caption whose HasChild
 * comes from the flag passed in.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
namespace PeltaLin.ProductModule
{
    public class PromotionComboCategoryNodeViewModel : GroupNodeViewModel
    {        
        private bool hasChild;
        private readonly static string DEFAULT_COMBO_GROUP_CATEGORY_NAME = LocalizeExtensions.Localize("Key_套餐", "套餐");
        private PromotionComboCategory category;
        /// <summary>
        /// This form leaves hasChild false. A null category falls back to the default caption
        /// through the base constructor.
        /// </summary>
        public PromotionComboCategoryNodeViewModel(PromotionComboCategory category, ProductCategorySelector productCategorySelector) : base(category?.Name, productCategorySelector)
        {
            this.category = category;
        }
        /// <summary>
        /// Here the category stays null, so Category returns null.
        /// </summary>
        public PromotionComboCategoryNodeViewModel(bool hasPromotionComboCategory, ProductCategorySelector productCategorySelector) : base(DEFAULT_COMBO_GROUP_CATEGORY_NAME, productCategorySelector)
        {
            this.hasChild = hasPromotionComboCategory;
        }
        /// <summary>
        /// 是否具有子类目
        /// </summary>
        public override bool HasChild
        {
            get
            {
                return this.hasChild;
            }
        }
        public PromotionComboCategory Category
        {
            get
            {
                return this.category;
            }
        }
    }
}
