/*
 * Converts a NotifyMessage into a NotifyRecords entity marked as not yet fetched and inserts it
 * through a repository resolved from InstanceFactory, returning the repository's success flag.
 */
using FenlaTra.Entity;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public class NotifyRecordsManage
    {
        /// <summary>
        /// 保存通知消息
        /// </summary>
        /// <param name="item">更新通知消息对象</param>
        /// <returns>ture成功, false失败</returns>
        public static bool SaveNotifyMessage(NotifyMessage item)
        {
            // Every field is copied from the message except fetched, which always starts false.
            var data = new NotifyRecords()
            {
                id = item.Id,
                messageType = item.MessageType,
                insertDate = item.InsertDate,
                fromUserId = item.FromUserId,
                toUserId = item.ToUserId,
                fetched = false,//未拉
                hasSubTable = item.HasSubTable,
                isNotify = item.IsNotify,
                deviceUid = item.DeviceUid,
                clientType = item.ClientType,
                messageContent = item.MessageContent
            };
            // Resolved anew on each call; the static method keeps no state of its own.
            var rep = InstanceFactory.Current.GetInstance<INotifyRecordsRepository>();
            return rep.InsertNewRecords(data);
        }
    }
}
