/*
 * Declares reads of all gift packages and, separately, of all gift package items.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IGiftPackageRepository
    {
        List<GiftPackage> QueryGiftPackages();

        List<GiftPackageItem> QueryGiftPackageItems();
    }
}
