using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class ProductServices
    {
        /// <summary>
        /// No part holds the server path of the batch stock operation query
        /// (BatchOperateInventoryRequestModel/ResponseModel), so nothing is fetched and the
        /// notice's subscriber logs the failure.
        /// </summary>
        public bool SyncBatchOperateInventory(long batchOperateId, int partition, int notifyType, string messageContent, out string errorMessage)
        {
            errorMessage = "批量操作库存同步服务不可用";
            LoggerFactory.GetLogger().ErrorAsync(string.Format("SyncBatchOperateInventory batchOperateId={0}, partition={1}: {2}", batchOperateId, partition, errorMessage));
            return false;
        }
    }
}
