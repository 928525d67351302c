/*
 * Reads stock flows: a paged list with the total returned through count, plus details and
 * product-level items that share one request model type.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IStockFlowServices : IBaseServices
    {
        List<StockFlow> QueryStockFlowPages(QueryStockFlowPagesRequestModel queryStockFlowPagesRequestModel, int pageNum, int pageSize, out int count);
        List<StockFlowDetail> QueryStockFlowDetails(QueryStockFlowDetailsRequestModel queryStockFlowDetailsRequestModel);
        List<StockFlowItem> QueryStockFlowProductDetails(QueryStockFlowDetailsRequestModel queryStockFlowDetailsRequestModel);
    }
}
