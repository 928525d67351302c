/*
 * Declares access to product color and size specs: spec groups, the specs in one group or all
 * specs, and the base records that pair color and size with a uid. Of these, only base records can
 * be saved, and saving reports success as a bool.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductColorSizeRepository
    {
        /// <summary>
        /// 获取商品规格组列表
        /// </summary>
        /// <returns></returns>
        List<ProductColorSizeGroup> GetProductColorSizeGroupList();

        /// <summary>
        /// Returns only the specs that belong to the group given by its uid.
        /// </summary>
        List<ProductColorSize> GetProductColorSizeByGroupUId(long groupUId);

        /// <summary>
        /// 获取商品规格列表
        /// </summary>
        /// <returns></returns>
        List<ProductColorSize> GetProductColorSizeList();

        /// <summary>
        /// 获取颜色与尺码总和对应Uid
        /// </summary>
        /// <returns></returns>
        List<ProductColorSizeBase> GetProductColorSizeBaseList();

        /// <summary>
        /// 保存颜色与尺码总和对应Uid
        /// </summary>
        /// <returns></returns>
        bool SaveProductColorSizeBase(ProductColorSizeBase model);

    }
}
