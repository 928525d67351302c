using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Supplier lookups. GetSupplier needs both the product uid and the supplier uid, because
    /// suppliers are also looked up per product.
    /// </summary>
    public interface ISupplierRepository
    {
        /// <summary>
        /// 获取供应商列表
        /// </summary>
        /// <returns></returns>
        IEnumerable<Supplier> GetSupplierList();

        /// <summary>
        /// 获取供应商列表(带Sqlite的IN条件语句)
        /// </summary>
        /// <returns></returns>
        IEnumerable<Supplier> GetSupplierListWithRange();

        /// <summary>
        /// 根据商品uId查询供应商
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        IEnumerable<Supplier> GetSupplierListByProductUid(long productUid);

        /// <summary>
        /// 根据商品uId，供应商uId查询供应商
        /// </summary>
        /// <param name="productUid"></param>
        /// <param name="supplierUid"></param>
        /// <returns></returns>
        Supplier GetSupplier(long productUid, long supplierUid);
    }
}
