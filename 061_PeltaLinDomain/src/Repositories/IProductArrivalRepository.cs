/*
 * Declares access to stock-out and stock-out-return notifications, each with a list, a get by id
 * and a delete by id, plus serial-number and batch lookups for one stock flow and its products.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.ProductArrival;
using System.Collections.Generic;
namespace PeltaLin.Domain.Repositories
{
    public interface IProductArrivalRepository
    {
        /// <summary>
        /// Return notifications here and outbound notifications below follow the same list, get and
        /// delete pattern, keyed by a long id.
        /// </summary>
        List<StockFlowOutReturnNotify> GetStockFlowOutReturnNotifys();

        StockFlowOutReturnNotify GetStockFlowOutReturnNotifyById(long id);

        /// <summary>
        /// Deletion reports a bool, so a caller that still needs the record should read it with the
        /// getter above first.
        /// </summary>
        bool DeleteStockFlowOutReturnNotifyById(long id);

        List<StockFlowOutNotify> GetStockFlowOutNotifys();

        StockFlowOutNotify GetStockFlowOutNotifyById(long id);

        bool DeleteStockFlowOutNotifyById(long id);

        /// <summary>
        /// 获取出库SN串号
        /// </summary>
        /// <param name="stockFlowId"></param>
        /// <param name="productUid"></param>
        /// <returns></returns>
        List<StockFlowItemSN> GetStockFlowItemSNs(long stockFlowId, long productUid);

        /// <summary>
        /// 获取出库批次
        /// </summary>
        /// <param name="stockFlowId"></param>
        /// <param name="productUids"></param>
        /// <returns></returns>
        List<StockFlowItemBatch> GetStockFlowItemBatchs(long stockFlowId, IEnumerable<long> productUids);
    }
}
