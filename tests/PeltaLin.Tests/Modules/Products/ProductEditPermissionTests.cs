/*
 * Checks the evaluator that decides from a store's editable-range settings whether a product may
 * be edited. An include list for a category admits only products in that category, and an excluded
 * tag overrides an included category unless the product has no uid yet.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.ViewModels.ProductEditor;
using Xunit;

namespace PeltaLin.Tests.Modules.Products
{
    public class ProductEditPermissionTests
    {
        /// <summary>
        /// The evaluator always sees user 5, the given settings and the tag 70 for any product. In
        /// CanEdit the first argument is the product uid and the second its category.
        /// </summary>
        private static ProductEditPermissionEvaluator For(params StoreProductEditableRangeSetting[] settings)
        {
            return new ProductEditPermissionEvaluator(() => 5, user => settings, product => new long[] { 70 });
        }

        private static StoreProductEditableRangeSetting Setting(string type, long key, short include)
        {
            return new StoreProductEditableRangeSetting { EntityType = type, EntityKey = key, IncludeType = include };
        }

        [Fact]
        public void IncludeList_AllowsOnlyMatchedProducts()
        {
            var evaluator = For(Setting("category", 9, StoreProductEditableRangeSetting.IncludeTypeInclude));

            Assert.True(evaluator.CanEdit(100, 9));
            Assert.False(evaluator.CanEdit(100, 8));
        }

        [Fact]
        public void ExcludedTag_WinsOverIncludedCategory()
        {
            var evaluator = For(Setting("category", 9, StoreProductEditableRangeSetting.IncludeTypeInclude),
                                Setting("productTag", 70, StoreProductEditableRangeSetting.IncludeTypeExclude));

            Assert.False(evaluator.CanEdit(100, 9));
            // Uid 0 is treated as an unsaved product, so the tag-70 exclusion is not applied and
            // category 9 alone decides.
            Assert.True(evaluator.CanEdit(0, 9)); // a new product has no tags yet
        }
    }
}
