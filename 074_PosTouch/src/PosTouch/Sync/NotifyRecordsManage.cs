/*
 * Converts an incoming NotifyMessage into a NotifyRecords entity and inserts it through the
 * INotifyRecordsRepository resolved from ObjectsContainer, returning the repository's
 * InsertNewRecords result unchanged.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using FenlaTra.Entity;

namespace PosTouch.Sync
{
    public class NotifyRecordsManage
    {
        public static bool SaveNotifyMessage(NotifyMessage item)
        {
            // Each new record starts with fetched set to false, whatever the message holds; every
            // other field is copied one to one from the message.
            NotifyRecords record = new NotifyRecords
            {
                id = item.Id,
                messageType = item.MessageType,
                insertDate = item.InsertDate,
                fromUserId = item.FromUserId,
                toUserId = item.ToUserId,
                fetched = false,
                hasSubTable = item.HasSubTable,
                isNotify = item.IsNotify,
                deviceUid = item.DeviceUid,
                clientType = item.ClientType,
                messageContent = item.MessageContent
            };
            return ObjectsContainer.GetObject<INotifyRecordsRepository>(false).InsertNewRecords(record);
        }

    }
}
