using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Time-price and set-meal packages of products.
    /// </summary>
    public interface IProductPackageRepository
    {
        /// <summary>
        /// 获取商品包含时市或者包饭商品
        /// </summary>
        /// <param name="productUids">商品</param>
        /// <param name="groupUids">商品组</param>
        /// <param name="packageType">1:时市，0：包饭</param>
        /// <param name="fixedCharge">1：元，0：按秤</param>
        /// <returns></returns>
        IEnumerable<ProductPackageMapping> GetProductPackageMappings(IEnumerable<long> productUids, IEnumerable<long> groupUids, int packageType, int fixedCharge);

        /// <summary>
        /// 获取包饭和时市信息
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        IEnumerable<ProductPackage> GetProductPackagesByProductUid(long productUid);

        /// <summary>
        /// 获取包饭和时市子菜单
        /// </summary>
        /// <param name="packageUid"></param>
        /// <returns></returns>
        IEnumerable<ProductPackageOption> GetProductPackageOptionByPackageUid(long packageUid);

        /// <summary>
        /// The batch form of GetProductPackageOptionByPackageUid.
        /// </summary>
        IEnumerable<ProductPackageOption> GetProductPackageOptionByPackageUids(IEnumerable<long> packageUids);
    }
}
