/*
 * Contract that reports a pending count and uploads, giving success as a bool.
 */
namespace PeltaLin.Domain.Services
{
    public interface IOfflineDataItemHandler
    {
        /// <summary>
        ///获取未上传数量 
        /// </summary>
        /// <returns></returns>
        int GetOfflineCount();

        /// <summary>
        ///执行上传
        /// </summary>
        /// <returns></returns>
        bool Upload();

        /// <summary>
        /// Omitted arguments mean waitNextSendTime true and OfflineSyncType.Default.
        /// </summary>
        bool Upload(string customerNumber, bool waitNextSendTime = true, OfflineSyncType sourceType = OfflineSyncType.Default);
    }
}
