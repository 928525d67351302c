/*
 * Decides whether the current user may edit a product or category, based on editable-range
 * settings for that user. The user id, the settings and the product's tag uids come from injected
 * delegates, and CreateDefault wires them to the security context and repositories. Every missing
 * input leads to allowing the edit. Otherwise the decision is delegated to
 * StoreProductEditableRangeMatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.ProductModule.ViewModels.ProductEditor
{
    public sealed class ProductEditPermissionEvaluator
    {
        private readonly Func<int> currentUserIdProvider;
        private readonly Func<int, IEnumerable<StoreProductEditableRangeSetting>> settingsProvider;
        private readonly Func<long, IEnumerable<long>> productTagUidsProvider;

        /// <summary>
        /// Each delegate is required, and a null one throws ArgumentNullException.
        /// </summary>
        public ProductEditPermissionEvaluator(
            Func<int> currentUserIdProvider,
            Func<int, IEnumerable<StoreProductEditableRangeSetting>> settingsProvider,
            Func<long, IEnumerable<long>> productTagUidsProvider)
        {
            if (currentUserIdProvider == null) throw new ArgumentNullException("currentUserIdProvider");
            if (settingsProvider == null) throw new ArgumentNullException("settingsProvider");
            if (productTagUidsProvider == null) throw new ArgumentNullException("productTagUidsProvider");

            this.currentUserIdProvider = currentUserIdProvider;
            this.settingsProvider = settingsProvider;
            this.productTagUidsProvider = productTagUidsProvider;
        }

        public bool CanEdit(long productUId, long categoryUId)
        {
            // If neither id is positive, there is nothing to restrict and the edit is allowed.
            if (productUId <= 0 && categoryUId <= 0)
            {
                return true;
            }

            var currentUserId = currentUserIdProvider();
            if (currentUserId <= 0)
            {
                return true;
            }

            // A null settings result becomes empty and null entries are dropped, so an unusable
            // result ends in allowing the edit.
            var settings = (settingsProvider(currentUserId) ?? Enumerable.Empty<StoreProductEditableRangeSetting>())
                .Where(t => (object)t != null)
                .ToList() ?? new List<StoreProductEditableRangeSetting>();
            if (settings.Count == 0)
            {
                return true;
            }

            // Tags are looked up only for a positive product id. A category-only check passes an
            // empty tag set to the matcher.
            var productTagUIds = Enumerable.Empty<long>();
            if (productUId > 0)
            {
                productTagUIds = productTagUidsProvider(productUId) ?? Enumerable.Empty<long>();
            }

            return StoreProductEditableRangeMatcher.CanEdit(
                settings,
                productUId,
                categoryUId,
                productTagUIds);
        }

        public static ProductEditPermissionEvaluator CreateDefault()
        {
            return new ProductEditPermissionEvaluator(
                GetCurrentUserId,
                GetSettings,
                GetProductTagUids);
        }

        private static IEnumerable<StoreProductEditableRangeSetting> GetSettings(int userId)
        {
            // Outside the IsChineseFood mode, no settings are returned, so CanEdit always allows
            // the edit there.
            if (userId <= 0 || !PosClientContext.IsChineseFood)
            {
                return Enumerable.Empty<StoreProductEditableRangeSetting>();
            }

            return ObjectsContainer.GetObject<IStoreProductEditableRangeSettingRepository>()
                .GetSettings(userId) ?? Enumerable.Empty<StoreProductEditableRangeSetting>();
        }

        private static IEnumerable<long> GetProductTagUids(long productUId)
        {
            if (productUId <= 0)
            {
                return Enumerable.Empty<long>();
            }

            // A null mapping result from the repository becomes an empty sequence of tag uids.
            return ObjectsContainer.GetObject<IProductTagMappingRepository>()
                .GetProductTagsByProductUid(productUId)?.Select(t => t.uid)
                ?? Enumerable.Empty<long>();
        }

        private static int GetCurrentUserId()
        {
            return SecurityContext.Account.UserIdInt;
        }
    }
}
