/*
 * Adapts the offline sync starter to the offline-data handler interface. Both Upload overloads
 * start a sync and store its success flag. GetOfflineCount then reports 0 after a successful
 * upload, and 1 otherwise, including before any call.
 */
namespace PosTouch._Model
{
    class OldOfflineSync : PeltaLin.Domain.Services.IOfflineDataItemHandler
    {
        bool result = false;
        public int GetOfflineCount()
        {
            return result ? 0 : 1;
        }

        public bool Upload()
        {
            return result = ThreadManagerOld.StartOfflineSync(default(string), false, PeltaLin.Domain.Services.OfflineSyncType.ShutdownAutomatic);
        }

        public bool Upload(string customerNumber, bool waitNextSendTime = true, PeltaLin.Domain.Services.OfflineSyncType sourceType = PeltaLin.Domain.Services.OfflineSyncType.ShutdownAutomatic)
        {
            return result = ThreadManagerOld.StartOfflineSync(customerNumber, waitNextSendTime, sourceType);
        }
    }
}
