/*
 * Declares the contract for recording, uploading and querying per-product stock occupation
 * details, some keyed by an order number. Most members return a bool for success with text in an
 * out msg, and several queries hand their results back through out parameters.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Four QueryStockOccupation overloads differ only in parameters and out lists, so check which
    /// one a call binds to before adding another.
    /// </summary>
    public interface IProductStockOccupationService
    {
        bool AddCosts(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg);

        /// <summary>
        /// Takes a List&lt;long&gt; and yields only detail rows, unlike the overload that also
        /// returns ProductStockOccupation rows.
        /// </summary>
        bool QueryStockOccupation(string orderSN, List<long> productUIds, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg);

        /// <summary>
        /// Takes no input and returns void, so it reports no failure to its caller.
        /// </summary>
        void AutoUploadStockOccupation();

        /// <summary>
        /// 上传调出单下载
        /// </summary>
        /// <param name="stockOccupationDetails"></param>
        /// <returns></returns>
        bool UploadStockOccupation(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg);

        /// <summary>
        /// 查询调出单下载数量
        /// </summary>
        /// <param name="productUIds"></param>
        /// <returns></returns>
        bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds);

        /// <summary>
        /// 查询调出数量
        /// </summary>
        /// <param name="orderSN"></param>
        /// <param name="productUIds"></param>
        /// <returns></returns>
        bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds, out IEnumerable<ProductStockOccupation> productStockList, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg);

        /// <summary>
        /// 查询调拨单的可调拨数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="productUids"></param>
        /// <returns></returns>
        List<ProductStock> QueryStockByProductUids(int userId, List<long> productUids);

        /// <summary>
        /// 查询商品的调出占用明细和占用数量
        /// </summary>
        /// <param name="productUIds"></param>
        /// <param name="productStockOccupationDetailList"></param>
        /// <param name="productStockList"></param>
        /// <returns></returns>
        bool QueryStockOccupation(List<long> productUIds, out IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out IEnumerable<ProductStockOccupation> productStockList, out string msg);
    }
}
