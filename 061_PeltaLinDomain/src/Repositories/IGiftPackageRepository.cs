/*
 * Loads gift packages and their item rows as two separate lists; neither query takes a parameter.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IGiftPackageRepository
    {
        /// <summary>
        /// 查询礼品包列表
        /// </summary>
        /// <returns></returns>
        List<GiftPackage> QueryGiftPackages();

        /// <summary>
        /// 查询礼品详情列表
        /// </summary>
        /// <returns></returns>
        List<GiftPackageItem> QueryGiftPackageItems();
    }
}
