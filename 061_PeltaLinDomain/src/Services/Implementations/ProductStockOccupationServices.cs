/*
 * Queries a remote stock-occupation endpoint for an order's products and hands the returned stock
 * list to ProductStockOccupationRepository. The two-argument overload checks the inventory-lock
 * setting and its inputs, calls the out overload, then stores the list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ProductStockOccupationServices : IProductStockOccupationServices
    {
        public bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds, out QueryStockOccupationResponseModel result)
        {
            string errorMessage = string.Empty; // 错误信息
            // Set first so that an exception before the response is read leaves result null.
            result = null;

            // 请求参数
            QueryStockOccupationRequestModel requestModel = new QueryStockOccupationRequestModel()
            {
                orderSn = orderSN,
                productUidList = productUIds
            };

            try
            {
                ApiResult<QueryStockOccupationResponseModel> apiResult = this.DoJavaApiRequest<QueryStockOccupationRequestModel, ApiResult<QueryStockOccupationResponseModel>>("/peltalin-api2/pos/v1/productStock/queryStockOccupation", requestModel, 3000);
                // Data is read before the status check, so on a failed status the caller may still
                // get a non-null result together with false.
                result = apiResult.Data; // 锁库存结果
                // 失败时返回
                if (apiResult.Status != ResponseStatus.Success)
                {
                    errorMessage = apiResult.GetMessage();
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        LoggerFactory.GetLogger().Error(errorMessage);
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                // A failed request or a null apiResult ends here: the exception is logged and
                // false is returned instead of throwing.
                LoggerFactory.GetLogger().Error(errorMessage, ex);

                return false;
            }

            return true;
        }


        /// <summary>
        /// 查询库存占用
        /// </summary>
        public bool QueryStockOccupation(string orderSN, IEnumerable<long> productUIds)
        {
            // With inventory locking off, the check passes without any request or storage.
            if (!PosClientContext.IsUseInventoryLock)
                return true;

            // A missing order number or an empty product list counts as failure, so no request is
            // sent.
            if (string.IsNullOrEmpty(orderSN) || productUIds == null || productUIds.Count() == 0)
                return false;

            string errorMessage = "";
            QueryStockOccupationResponseModel result = new QueryStockOccupationResponseModel();

            bool ret = QueryStockOccupation(orderSN, productUIds, out result);
            // A successful call with a null response or null stock list still yields false; only a
            // returned list reaches the repository, and the result of AddRange is returned.
            if (ret && result != null && result.productStockList != null)
            {
                ProductStockOccupationRepository repo = new ProductStockOccupationRepository();
                return repo.AddRange(result.productStockList, out errorMessage);
            }
            return false;
        }
    }
}
