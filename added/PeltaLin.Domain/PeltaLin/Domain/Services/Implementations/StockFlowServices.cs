/*
 * Reads stock flows and supplier prices from the JavaApi host through DoJavaApiRequest. Paging is
 * built on the single-page query: QueryStockFlowPages keeps asking for the next offset and joins
 * the pages until one comes back shorter than the page size. Flow queries signal failure with null
 * and log the reason. The two supplier-price queries share QueryRanges, which reports failure
 * through errorMsg and an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 出入库流水 through the store server (RemoteServicePaths): the store's stock flows of a period
    /// page by page, flows by uid, and a product's supply prices by supplier. The other queries are
    /// called by no built file.
    /// </summary>
    public class StockFlowServices : IStockFlowServices
    {
        /// <summary>
        /// All flows of the period: pages of defaultPageSize from startOfSet on, until a page comes
        /// back short; null when the server refuses the first page.
        /// </summary>
        public List<StockFlowDetail> QueryStockFlowPages(QueryStockFlowPagesByStartOfSetRequestModel queryStockFlowPagesRequestModel)
        {
            var all = new List<StockFlowDetail>();
            var request = queryStockFlowPagesRequestModel;
            // Clamped to at least 1 only for the stop test below; the request itself still sends
            // its own defaultPageSize.
            int pageSize = Math.Max(1, request.defaultPageSize);
            while (true)
            {
                var page = QueryStockFlowPagesByStartOfSet(request);
                if (page == null)
                {
                    // A failure after some pages returns the rows gathered so far, which the
                    // caller cannot tell from a complete result. Null comes back only when no page
                    // was read.
                    return all.Count == 0 ? null : all;
                }
                all.AddRange(page);
                // Example with page size 50 from offset 0: pages of 50, 50 and 12 rows are read at
                // offsets 0, 50 and 100, giving 112 rows. An empty page also ends the loop.
                if (page.Count < pageSize)
                {
                    return all;
                }
                // The caller's request object is advanced in place, so after the call its
                // startOfSet points past the last row read.
                request.startOfSet += page.Count;
            }
        }

        /// <summary>One page of flows from startOfSet; null when the server refuses.</summary>
        public List<StockFlowDetail> QueryStockFlowPagesByStartOfSet(QueryStockFlowPagesByStartOfSetRequestModel queryStockFlowPagesByStartOfSetRequestModel)
        {
            try
            {
                var result = this.DoJavaApiRequest<QueryStockFlowPagesByStartOfSetRequestModel, QueryStockFlowPagesByStartOfSetResultModel>(RemoteServicePaths.QueryStockFlowPagesByStartOfSet, queryStockFlowPagesByStartOfSetRequestModel);
                if (result != null && result.Status == ResponseStatus.Success)
                {
                    // A success without data becomes an empty list, so the paging loop sees null
                    // only on failure.
                    return result.data ?? new List<StockFlowDetail>();
                }
                LoggerFactory.GetLogger().ErrorAsync("查询出入库流水失败：" + result?.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询出入库流水失败", ex);
            }
            return null;
        }

        /// <summary>The flows of the given uids; null when the server refuses.</summary>
        public List<StockFlow> QueryStockFlowByUids(List<long> ids)
        {
            try
            {
                var result = this.DoJavaApiRequest<UidsRequest, ApiResult<List<StockFlow>>>(RemoteServicePaths.QueryStockFlowByUids, new UidsRequest { uids = ids });
                if (result != null && result.Status == ResponseStatus.Success)
                {
                    // As with paging, null here means only failure; a successful reply without
                    // data gives an empty list.
                    return result.Data ?? new List<StockFlow>();
                }
                LoggerFactory.GetLogger().ErrorAsync("查询出入库流水失败：" + result?.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询出入库流水失败", ex);
            }
            return null;
        }

        /// <summary>The supply prices of the product (from one supplier when given); errorMsg set when the server refuses.</summary>
        public IEnumerable<SupplierRange> QueryByProductUidAndSupplierUid(long productUid, long? supplierUid, out string errorMsg)
        {
            // Both supplier queries differ only in path and in whether supplierUid is filled;
            // QueryRanges does the request and error handling.
            return QueryRanges(RemoteServicePaths.QueryByProductUidAndSupplierUid, new SupplierRangeRequest { productUid = productUid, supplierUid = supplierUid }, out errorMsg);
        }

        /// <summary>The suppliers' prices of the product; errorMsg set when the server refuses.</summary>
        public IEnumerable<SupplierRange> QueryPageByProductUid(long productUid, out string errorMsg)
        {
            return QueryRanges(RemoteServicePaths.QueryPageByProductUid, new SupplierRangeRequest { productUid = productUid }, out errorMsg);
        }

        private IEnumerable<SupplierRange> QueryRanges(string path, SupplierRangeRequest request, out string errorMsg)
        {
            errorMsg = string.Empty;
            try
            {
                var result = this.DoJavaApiRequest<SupplierRangeRequest, ApiResult<List<SupplierRange>>>(path, request);
                if (result != null && result.Status == ResponseStatus.Success)
                {
                    return result.Data ?? new List<SupplierRange>();
                }
                // A refusal sets errorMsg from the server, or from a fixed fallback text, but is
                // not logged; only exceptions are logged.
                errorMsg = result?.GetMessage() ?? "查询供应商进货价失败";
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("查询供应商进货价失败", ex);
            }
            // Failures return an empty sequence, never null, so callers must check errorMsg to
            // tell failure from having no prices.
            return Enumerable.Empty<SupplierRange>();
        }

        public List<StockFlow> QueryStockFlowPages(QueryStockFlowPagesRequestModel queryStockFlowPagesRequestModel, int pageNum, int pageSize, out int count)
        {
            throw new NotSupportedException("called by no built file");
        }

        public List<StockFlowDetail> QueryStockFlowPagesForPrint(QueryStockFlowPagesRequestModel queryStockFlowPagesRequestModel, out int totalSize, out string errorMsg)
        {
            throw new NotSupportedException("called by no built file");
        }

        public List<StockFlowDetail> QueryStockFlowDetails(QueryStockFlowDetailsRequestModel queryStockFlowDetailsRequestModel)
        {
            throw new NotSupportedException("called by no built file");
        }

        public List<StockFlowItem> QueryStockFlowProductDetails(QueryStockFlowDetailsRequestModel queryStockFlowDetailsRequestModel)
        {
            throw new NotSupportedException("called by no built file");
        }

        public List<HistoryStockFlow> QueryHistoryStockflow(QueryHistoryStockflowRequestModel queryStockFlowDetailByUidsRequtModel, out string errorMsg)
        {
            throw new NotSupportedException("called by no built file");
        }

        public List<StockFlowCheckDelivery> QueryBydeliveryNO(QueryBydeliveryNORequestModel queryBydeliveryNORequestModel, out string errorMsg)
        {
            throw new NotSupportedException("called by no built file");
        }

        public Dictionary<Int64, decimal> QueryOutPrice(List<long> pUids, int targetUserId, out string errorMsg)
        {
            throw new NotSupportedException("called by no built file");
        }

        public List<Int64> QueryProductStateInTargetStore(List<long> pUids, int targetUserId, out string errorMsg)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// Request bodies private to this class; they derive from BaseApiModel like the shared
        /// request models.
        /// </summary>
        private class UidsRequest : BaseApiModel
        {
            public List<long> uids { get; set; }
        }

        private class SupplierRangeRequest : BaseApiModel
        {
            public long productUid { get; set; }
            public long? supplierUid { get; set; }
        }
    }
}
