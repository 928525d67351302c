/*
 * Contract for stock flow queries: paged lists, details by flow uid, batch lookups by uid,
 * history, delivery-number checks, and out-price, store-state and supplier-range lookups.
 * QueryStockFlowPages is overloaded: one form takes pageNum and pageSize and returns the total in
 * count, and the other takes a QueryStockFlowPagesByStartOfSetRequestModel and returns
 * StockFlowDetail items. Several list queries return data with no message.
 * QueryStockFlowPagesForPrint, QueryHistoryStockflow and every call after QueryHistoryStockflow
 * also fill errorMsg.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IStockFlowServices : IBaseServices
    {
        /// <summary>
        /// 查询进销存流水(分页)
        /// </summary>
        /// <param name="queryStockFlowPagesRequestModel"></param>
        /// <returns></returns>
        List<StockFlow> QueryStockFlowPages(QueryStockFlowPagesRequestModel queryStockFlowPagesRequestModel, int pageNum, int pageSize, out int count);

        /// <summary>
        /// 查询进销存流水(分页)(用于流水打印)
        /// </summary>
        /// <param name="queryStockFlowPagesRequestModel"></param>
        /// <param name="totalSize"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        List<StockFlowDetail> QueryStockFlowPagesForPrint(QueryStockFlowPagesRequestModel queryStockFlowPagesRequestModel, out int totalSize, out string errorMsg);

        /// <summary>
        /// 查询进销存流水(分页)
        /// </summary>
        /// <param name="queryStockFlowPagesRequestModel"></param>
        /// <returns></returns>
        List<StockFlowDetail> QueryStockFlowPages(QueryStockFlowPagesByStartOfSetRequestModel queryStockFlowPagesRequestModel);

        /// <summary>
        /// 根据流水uid查询流水明细uids
        /// </summary>
        /// <param name="queryStockFlowDetailsRequestModel"></param>
        /// <returns></returns>
        List<StockFlowDetail> QueryStockFlowDetails(QueryStockFlowDetailsRequestModel queryStockFlowDetailsRequestModel);

        /// <summary>
        /// 根据流水uid查询流水详情商品列表
        /// </summary>
        /// <param name="queryStockFlowDetailsRequestModel"></param>
        /// <returns></returns>
        List<StockFlowItem> QueryStockFlowProductDetails(QueryStockFlowDetailsRequestModel queryStockFlowDetailsRequestModel);

        /// <summary>
        /// 按照uids批量查询进销存流水
        /// </summary>
        /// <param name="queryStockFlowPagesByStartOfSetRequestModel"></param>
        /// <returns></returns>
        List<StockFlowDetail> QueryStockFlowPagesByStartOfSet(QueryStockFlowPagesByStartOfSetRequestModel queryStockFlowPagesByStartOfSetRequestModel);

        /// <summary>
        /// 根据uids查询进销存流水
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        List<StockFlow> QueryStockFlowByUids(List<long> ids);

        /// <summary>
        /// Returns HistoryStockFlow items and puts the reason for a failure in errorMsg.
        /// </summary>
        List<HistoryStockFlow> QueryHistoryStockflow(QueryHistoryStockflowRequestModel queryStockFlowDetailByUidsRequtModel, out string errorMsg);

        /// <summary>
        /// 根据DeliveryNO查询相关的进销存明细
        /// </summary>
        /// <param name="queryBydeliveryNORequestModel"></param>
        /// <returns></returns>
        List<StockFlowCheckDelivery> QueryBydeliveryNO(QueryBydeliveryNORequestModel queryBydeliveryNORequestModel, out string errorMsg);

        /// <summary>
        /// The result keys are Int64, matching the long uids passed in pUids; targetUserId selects
        /// the other store.
        /// </summary>
        Dictionary<Int64,decimal> QueryOutPrice(List<long> pUids, int targetUserId, out string errorMsg);

        /// <summary>
        /// Takes the same pUids and targetUserId inputs as QueryOutPrice but returns a plain list
        /// of Int64 uids.
        /// </summary>
        List<Int64> QueryProductStateInTargetStore(List<long> pUids,int targetUserId, out string errorMsg);

        /// <summary>
        /// supplierUid is nullable, so the query can run without a supplier; QueryPageByProductUid
        /// takes only the product uid.
        /// </summary>
        IEnumerable<SupplierRange> QueryByProductUidAndSupplierUid(long productUid, long? supplierUid, out string errorMsg);

        IEnumerable<SupplierRange> QueryPageByProductUid(long productUid, out string errorMsg);
    }
}
