/*
 * Fetches the real-time positions of a logistics order's transporter through one Java API call,
 * returning the payload or null.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    using PeltaLin.Domain.Objects;
    public class PositionServices : IPositionServices, IBaseServices
    {
        public QueryOrderAllPositionResponeModel QueryOrderAllPosition(long LogisticsOrderUid)
        {
            try
            {
                QueryOrderAllPositionRequestModel queryOrderAllPositionRequestModel = new QueryOrderAllPositionRequestModel(LogisticsOrderUid);
                ApiResult<QueryOrderAllPositionResponeModel> apiResult = this.DoJavaApiRequest<QueryOrderAllPositionRequestModel, ApiResult<QueryOrderAllPositionResponeModel>>("peltalin-api2/pos/v1/logisticsOrder/queryTransporterRealTimePosition", queryOrderAllPositionRequestModel);
                // Data is returned only on a Success status. Any other status, or any exception
                // (which is logged below), makes the method return null, so callers must handle
                // null.
                if(apiResult.Status == ResponseStatus.Success)
                {
                    return apiResult.Data;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return null;
        }
    }
}
