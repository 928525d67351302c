using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 收银端 - 赠品表
    /// </summary>
    public interface ICashierGiftProductRepository
    {
        /// <summary>
        /// 检测是否该商品是赠品
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        bool CheckGiftProduct(long productUId);
    }
}
