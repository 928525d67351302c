using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class AppointmentServices
    {
        /// <summary>
        /// No part holds the server path of the receiving-store configuration
        /// (ProductionReceiveStoreConfigRequestModel/DTO), so nothing is fetched: the answer is null
        /// with a message, and the caller falls back to the store list of the account's brother stores.
        /// </summary>
        public ProductionReceiveStoreConfigDTO GetReceiveStoreConfig(int storeId, out string errMsg)
        {
            errMsg = "可接单门店配置服务不可用";
            LoggerFactory.GetLogger().WarnAsync(string.Format("GetReceiveStoreConfig storeId={0}: {1}", storeId, errMsg));
            return null;
        }
    }
}
