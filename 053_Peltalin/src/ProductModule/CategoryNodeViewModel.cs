/*
 * Category node in the selector's group list, built either from a Category entity or, in
 * subclasses, from a display text alone with no entity. HasChild and IsChildNode read the entity
 * and a shared system setting, which tells the selector whether to load subcategories.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
namespace PeltaLin.ProductModule
{
    /// <summary>
    /// 类目节点（父）
    /// </summary>
    public partial class CategoryNodeViewModel : GroupNodeViewModel
    {
        /// <summary>
        /// Static, so it is shared by all instances and subclasses, and it is resolved from the
        /// object container once for the type.
        /// </summary>
        protected static ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        private Category category;
        protected CategoryNodeViewModel(string displayText, ProductCategorySelector productCategorySelector) : base(displayText, productCategorySelector)
        {            
            category = null;
        }
        public CategoryNodeViewModel(Category category, ProductCategorySelector productCategorySelector) : base(category.name, productCategorySelector)
        {
            this.category = category;
        }

        /// <summary>
        /// 当前的类目实体
        /// </summary>
        public Category Category
        {
            get
            {
                return category;
            }
        }
        /// <summary>
        /// 是否具有子类目
        /// </summary>
        public override bool HasChild
        {
            get
            {
                // When the EnableDishAttribute setting equals "1", no category reports children,
                // whatever its IsParentNode flag says. A text-only node with a null category never
                // reports children either.
                return !settingRepository.EqualsValue(SystemSettingKey.EnableDishAttribute, "1") && category != null && category.IsParentNode;
            }
        }

        /// <summary>
        /// 子类目
        /// </summary>
        public override bool IsChildNode
        {
            get
            {
                // A parentId of 0 marks a top-level category, and text-only nodes also count as
                // top-level.
                return category != null && category.parentId != 0;
            }
        }
    }
}
