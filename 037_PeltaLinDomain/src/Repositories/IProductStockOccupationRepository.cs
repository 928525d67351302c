/*
 * Declares storage for stock occupations and their per-order details. It reads details by one
 * order serial, a set of serials or a product uid, and reads occupations all at once or by product
 * uids. Writes are batched, and each returns a bool together with an out message.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductStockOccupationRepository
    {
        IEnumerable<ProductStockOccupationDetail> GetDetails(string orderSN);
        /// <summary>
        /// Batch form of GetDetails that covers several order serials in one call.
        /// </summary>
        IEnumerable<ProductStockOccupationDetail> GetDetailsByOrderSns(IEnumerable<string> lstOrderSN);
        List<ProductStockOccupation> Get();
        /// <summary>
        /// Overload limited to the given product uids; the parameterless Get returns a List
        /// instead.
        /// </summary>
        IEnumerable<ProductStockOccupation> Get(IEnumerable<long> productUIds);
        /// <summary>
        /// Writes one order's occupations and details together, with isReplace false by default.
        /// </summary>
        bool AddRange(string orderSn, IEnumerable<ProductStockOccupation> productStockList, 
            IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg, bool isReplace= false);

        /// <summary>
        /// Detail-only batch write with the same bool-plus-msg result.
        /// </summary>
        bool AddRange(IEnumerable<ProductStockOccupationDetail> stockOccupationDetails, out string msg);
        bool AddRange(IEnumerable<ProductStockOccupation> productStockList, out string msg);
        /// <summary>
        ///     获取要上传到PosPal1的产品明细占用
        /// </summary>
        IEnumerable<ProductStockOccupationDetail> GetDetailsWithNeedUpload();
        /// <summary>
        ///     设置产品明细占用中更新状态的方法
        /// </summary>
        /// <param name="details">产品明细占用集合</param>
        /// <param name="state">更新状态int</param>
        /// <param name="msg">返回信息</param>
        /// <returns>是否更新成功</returns> 
        bool SetUploadState(IEnumerable<ProductStockOccupationDetail> details, int state, out string msg);
        /// <summary>
        ///     根据产品uid获取库存明细信息集合
        /// </summary>
        /// <param name="productUid">门店产品uid</param>
        /// <returns>产品库存明细集合</returns>
        IEnumerable<ProductStockOccupationDetail> GetDetailsByProductUid(long productUid);
        /// <summary>
        ///     删除过期的库存占用数据
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        bool DeleteExpiredProductStockOccupation(int day = -7);
    }
}
