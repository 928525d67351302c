/*
 * Loads every gift package and every package item through PosDbRows, with no filter and no
 * ordering.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>礼包 (table giftPackage) and their contents (giftPackageItem).</summary>
    public class GiftPackageRepository : IGiftPackageRepository
    {
        public List<GiftPackage> QueryGiftPackages()
        {
            return PosDbRows.Query<GiftPackage>("SELECT * FROM giftPackage");
        }

        public List<GiftPackageItem> QueryGiftPackageItems()
        {
            return PosDbRows.Query<GiftPackageItem>("SELECT * FROM giftPackageItem");
        }
    }
}
