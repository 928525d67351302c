/*
 * Decides whether the current store may edit a product. It checks the store's editable-range
 * settings against the product's id, category and tag ids. Editing is allowed whenever there is
 * nothing to match on or no settings exist.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch
{
    internal static class StoreProductEditableRangeManager
    {
        /// <summary>
        /// POS 通用判断：默认允许本地打开商品信息；没有匹配设置时保持 POS 原有默认规则。
        /// </summary>
        internal static bool CanEditProduct(Product product)
        {
            if (product == null)
                return true;
            return CanEditProduct(product.uId, product.categoryUId);
        }

        private static List<StoreProductEditableRangeSetting> GetCurrentStoreRules()
        {
            // A null result from the repository becomes an empty list, which means editing is
            // allowed.
            return ObjectsContainer.GetObject<IStoreProductEditableRangeSettingRepository>()
                .GetSettings(SecurityContext.Account.UserIdInt)?.ToList()
                ?? new List<StoreProductEditableRangeSetting>();
        }

        internal static bool CanEditProduct(long productUId, long categoryUId)
        {
            // With no positive product or category id, there is nothing to match, so editing is
            // allowed without loading any settings.
            if (productUId <= 0 && categoryUId <= 0)
                return true;

            List<StoreProductEditableRangeSetting> settings = GetCurrentStoreRules();
            if (settings.Count == 0)
                return true;

            IEnumerable<long> tagIds = Enumerable.Empty<long>();
            // Tag ids are looked up only for a positive product id. Otherwise the matcher gets an
            // empty sequence, for example when only the category id is set.
            if (productUId > 0)
            {
                tagIds = ObjectsContainer.GetObject<IProductTagMappingRepository>()
                    .GetProductTagsByProductUid(productUId)?.Select(t => t.uid)
                    ?? Enumerable.Empty<long>();
            }

            return StoreProductEditableRangeMatcher.CanEdit(settings, productUId, categoryUId, tagIds);
        }
    }
}
