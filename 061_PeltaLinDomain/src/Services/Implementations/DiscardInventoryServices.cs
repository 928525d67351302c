/*
 * Queries discard-inventory records through one Java API call, logging any message the response
 * carries and any exception raised.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class DiscardInventoryServices : IDiscardInventoryServices, IBaseServices
    {
        /// <summary>
        /// 查询报损
        /// </summary>
        /// <param name="queryDiscardInventoriesRequestModel"></param>
        /// <returns></returns>
        public QueryDiscardInventoriesResponseModel QueryDiscardInventories(QueryDiscardInventoriesRequestModel queryDiscardInventoriesRequestModel)
        {
            // Created up front so that a request which throws still returns an empty, non-null
            // response model.
            QueryDiscardInventoriesResponseModel queryDiscardInventoriesResponseModel = new  QueryDiscardInventoriesResponseModel();
            try
            {
                queryDiscardInventoriesResponseModel = this.DoJavaApiRequest<QueryDiscardInventoriesRequestModel, QueryDiscardInventoriesResponseModel>("peltalin-api2/pos/v1/discardInventory/queryDiscardInventories", queryDiscardInventoriesRequestModel);
                 string message = queryDiscardInventoriesResponseModel.GetMessage();
                // A non-empty message is only logged; the response is returned unchanged, so
                // callers must check its result themselves.
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
                
            }
            catch (Exception parEx)
            {
                // The exception is swallowed after logging, so callers cannot tell a failed
                // request from an empty result except by the returned model.
                LoggerFactory.GetLogger().ErrorAsync("查询报损记录失败" + parEx.ToString());
            }

            return  queryDiscardInventoriesResponseModel;
        }
    }
}
