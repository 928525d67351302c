namespace PeltaLin.Domain.Services
{
    public partial interface IProductServices
    {
        /// <summary>
        /// Fetches the stock of one partition of a batch stock operation (server notice) and writes
        /// it to the till's products; false with errorMessage when it fails.
        /// </summary>
        bool SyncBatchOperateInventory(long batchOperateId, int partition, int notifyType, string messageContent, out string errorMessage);
    }
}
