/*
 * Calls two store API endpoints through DoJavaApiRequest: one returns current stock for a list of
 * product uids, the other returns stock occupation data for an order serial number and its
 * products. Errors are logged instead of thrown, so callers see a null or empty result or a false
 * return.
 */
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Services
{
    /// <summary>
    /// 查询库存
    /// </summary>
    public class ProductServices : IEnableCallStoreApi
    {
        public List<ProductStocks> QueryStockByProductUids(List<long> productUids)
        {
            string errorMessage = string.Empty;
            List<ProductStocks> productStocksListResult = new List<ProductStocks>();
            QueryStockByProductUidsRequestModel productStocksRequestModel = new QueryStockByProductUidsRequestModel() { productUids = productUids };
            try
            {
                ApiResult<List<ProductStocks>> apiResult = this.DoJavaApiRequest<QueryStockByProductUidsRequestModel, ApiResult<List<ProductStocks>>>("peltalin-api2/pos/v1/product/queryStockByProductUids", productStocksRequestModel, ClientInfo.GetClientRequestInfo(), 60000);
                // Returns whatever Result holds, which ProductStockAction checks for null and
                // emptiness; the empty list built above is returned only when the request throws.
                productStocksListResult = apiResult.Result;
                errorMessage = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    LoggerFactory.GetLogger().Error(errorMessage);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(errorMessage, ex);
            }
            return productStocksListResult;
        }

        public bool QueryStockOccupation(string orderSN, List<long> productUIds, out QueryStockOccupationResponseModel result)
        {
            string errorMessage = string.Empty;
            result = null;
            QueryStockOccupationRequestModel model = new QueryStockOccupationRequestModel() { orderSn = orderSN, productUidList = productUIds };
            try
            {
                ApiResult<QueryStockOccupationResponseModel> _result = this.DoJavaApiRequest<QueryStockOccupationRequestModel, ApiResult<QueryStockOccupationResponseModel>>("/peltalin-api2/pos/v1/productStock/queryStockOccupation", model, ClientInfo.GetClientRequestInfo(), 60000);
                // result is set before the status check, so a non-success response still hands out
                // its Data while the method returns false.
                result = _result.Data;
                if (_result.Status != ResponseStatus.Success)
                {
                    errorMessage = _result.GetMessage();
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        LoggerFactory.GetLogger().Error(errorMessage);
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // If the request itself throws, errorMessage is still empty and the log entry
                // carries only the exception; the same holds in QueryStockByProductUids.
                LoggerFactory.GetLogger().Error(errorMessage, ex);
                return false;
            }
            return true;
        }
    }
}
