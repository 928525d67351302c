using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 分类仓库接口，暂不加入缓存（后期可以加入）
    /// </summary>
    public interface ICateRepository
    {
        /// <summary>
        /// 根据商品ID获取商品打印机IDs
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        string GetLabelPrinterUids(long productUid);

        /// <summary>
        /// 根据商品UID获取厨打UID
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        string[] GetPrinterByProductUId(long productUid);

        /// <summary>
        /// 根据商品UID获取类别
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        Cate GetCateByProductUId(long productUid);
    }
}
