/*
 * Decides whether a product may be edited, using include and exclude rules that each point at one
 * product, category or product tag. CanEdit matches every rule through IsMatched. Any matching
 * exclude rule denies the edit, and a matching include rule is needed only when at least one
 * include rule exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class StoreProductEditableRangeMatcher
    {
        public static bool CanEdit(IEnumerable<StoreProductEditableRangeSetting> settings, long productUid, long categoryUid, IEnumerable<long> productTagUids)
        {
            // Null rules are dropped before the count, so a list holding only nulls behaves like
            // an empty one and allows editing.
            var activeSettings = (settings ?? Enumerable.Empty<StoreProductEditableRangeSetting>())
                .Where(t => t != null)
                .ToList();

            if (activeSettings.Count == 0)
            {
                return true;
            }

            var tagUids = new HashSet<long>(productTagUids ?? Enumerable.Empty<long>());
            var matchedSettings = activeSettings
                .Where(t => IsMatched(t, productUid, categoryUid, tagUids))
                .ToList();

            // A matching exclude rule wins even when an include rule for the same product also
            // matches.
            if (matchedSettings.Any(t => t.IsExclude)) return false;

            var hasIncludeSetting = activeSettings.Any(t => t.IsInclude);
            // Example: the only rule excludes tag 5 and the product lacks tag 5. Nothing matches
            // and no include rule exists, so the result is true.
            if (!hasIncludeSetting) return true;

            return matchedSettings.Any(t => t.IsInclude);
        }

        private static bool IsMatched(StoreProductEditableRangeSetting setting, long productUid, long categoryUid, HashSet<long> tagUids)
        {
            if (setting == null || setting.EntityKey <= 0 || string.IsNullOrWhiteSpace(setting.EntityType))
            {
                return false;
            }

            // The type is trimmed but compared case-sensitively. An unknown type, a blank type or
            // a key of 0 or less never matches.
            switch (setting.EntityType.Trim())
            {
                case "product":
                    return productUid > 0 && setting.EntityKey == productUid;
                case "category":
                    return categoryUid > 0 && setting.EntityKey == categoryUid;
                case "productTag":
                    return tagUids.Contains(setting.EntityKey);
                default:
                    return false;
            }
        }
    }
}
