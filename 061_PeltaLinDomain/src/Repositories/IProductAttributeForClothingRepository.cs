/*
 * Declares one lookup that returns a product's clothing attribute record by product UId.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductAttributeForClothingRepository
    {
        /// <summary>
        /// 获取商品服饰属性
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        ProductAttributeForClothing Get(long productUid);
    }
}
