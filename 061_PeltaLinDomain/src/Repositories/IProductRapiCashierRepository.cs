using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Quick-cashier product entries with a sort order.
    /// </summary>
    public interface IProductRapiCashierRepository
    {
        /// <summary>
        /// 添加商品
        /// 商品集合必须属于同一个商品分组
        /// </summary>
        /// <param name="productRapiCashierModel">添加商品的集合，</param>
        /// <param name="deleteComboGroup">添加前是否清空商品或商品组的数据</param>
        /// <returns></returns>
        bool Add(List<ProductRapiCashier> productRapiCashierModel, bool deleteComboGroup = true);

        /// <summary>
        /// 获取商品名称前n位的商品
        /// </summary>
        /// <param name="productOrGroupUid"></param>
        /// <returns></returns>
        IEnumerable<ProductRapiCashier> GetByProductUidOrGroupUid(IEnumerable<long> productOrGroupUid);

        /// <summary>
        /// 获取商品名称前n位的商品
        /// </summary>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        IEnumerable<ProductRapiCashier> Get(int pageNum, int pageSize, out int recordCount);

        /// <summary>
        /// 根据uid删除
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool Remove(ProductRapiCashier item);

        /// <summary>
        /// Removes by product uid rather than by the record uid.
        /// </summary>
        bool Remove(long productUid);

        /// <param name="uid"></param>
        /// <param name="newSort">新排序号</param>
        /// <param name="oldSort">旧排序号</param>
        /// <returns></returns>
        bool SetSort(long uid, int newSort, int oldSort);

        /// <summary>
        /// 重新排序
        /// </summary>
        /// <returns></returns>
        bool UpdateRangeSort();

        /// <summary>
        /// 不存在则添加，如果存在则更细排序
        /// </summary>
        /// <param name="item">排序数据</param>
        /// <param name="exit">是否存在此条记录</param>
        /// <returns></returns>
        bool IfNotExistAdd(ProductRapiCashier item, out bool exit);

        /// <summary>
        /// 获取税控商品监控的商品
        /// </summary>
        /// <returns></returns>
        List<Product> GetProductRapiCashier();

        /// <summary>
        /// A second query that returns Product rows; GetProductRapiCashier is the first.
        /// </summary>
        List<Product> GetProductRapiCashierEx();
        /// <summary>
        /// Every quick-cashier entry, with no paging.
        /// </summary>
        List<ProductRapiCashier> GetAll();
    }
}
