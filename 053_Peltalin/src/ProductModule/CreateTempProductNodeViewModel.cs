/*
 * Provides the "add temporary dish" tile. Either of its two commands sends a
 * TempProductSelectedResult to the product handler. The result is tagged with the category that is
 * currently selected in the category selector, or null when that selection is not a category node.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule
{
    public class CreateTempProductNodeViewModel : NodeViewModel
    {
        /// <summary>
        /// Kept with its full type because the base class stores it only as a ProductSelector, and
        /// GetCategory needs GroupNodeSelected.
        /// </summary>
        private ProductCategorySelector _productCategorySelector;

        public CreateTempProductNodeViewModel(ProductCategorySelector productCategorySelector)
            : base(productCategorySelector, ProductType.TempProduct)
        {
            this._productCategorySelector = productCategorySelector;
            this.ProductName = "添加临时菜";
        }

        protected override void OnProductInfoClick(object state)
        {
            if (this.ProductHandler != null)
            {
                // ProductHandler falls back to the selector's Handler. When both are null the
                // click is silently ignored.
                this.ProductHandler.OnSelected(this.FunctionEntry, ProductSelectorEntry.ProductEntry, new TempProductSelectedResult() { NodeType = "TempProduct", CurrentCategory = GetCategory() });
            }
        }

        protected override void OnImageEntryClick(object state)
        {
            if (this.ProductHandler != null)
            {
                this.ProductHandler.OnSelected(this.FunctionEntry, ProductSelectorEntry.ImageEntry, new TempProductSelectedResult() { NodeType = "TempProduct", CurrentCategory = GetCategory() });
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected group node is some other node
        /// type, so handlers must accept a null CurrentCategory.
        /// </summary>
        private Category GetCategory()
        {
            Category result = null;
            if (this._productCategorySelector.GroupNodeSelected is CategoryNodeViewModel)
            {
                CategoryNodeViewModel categoryNodeViewModel = this._productCategorySelector.GroupNodeSelected as CategoryNodeViewModel;
                if (categoryNodeViewModel != null)
                {
                    result = categoryNodeViewModel.Category;
                }
            }
            return result;
        }
    }
}
