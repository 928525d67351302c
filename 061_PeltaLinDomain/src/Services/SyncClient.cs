/*
 * Starts a once-only sync and routes each incoming notify message to the subscribers registered
 * for its message type. StartSync configures sync and hands NotifyDataHandler to the sync manager
 * as its callback. The handler turns detailed messages into SyncContent records and passes the
 * original message plus that list to each subscriber. A static flag makes only the first StartSync
 * call proceed, whichever instance makes it.
 */
namespace PeltaLin.Domain.Services
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using FenlaTra.Entity;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class SyncClient
    {
        public void StartSync()
        {
            // Atomically swaps SyncInited from 0 to 1, so exactly one caller sees 0 and continues;
            // every later or concurrent caller sees 1 and returns.
            int sync = Interlocked.CompareExchange(ref SyncInited, 1, 0);
            if (sync != 0)
                return;
            SyncConfiguration config = InstanceFactory.Current.GetInstance<SyncConfiguration>();
            config.Configure();
            NewSyncManage.GetInstance().StartSync(NotifyDataHandler);
        }
        private void NotifyDataHandler(NotifyMessage message)
        {
            // Stays empty for a message that is not a NotifyMessageDetail, so subscribers still
            // run but receive an empty list.
            List<SyncContent> contents = new List<SyncContent>();
            if (message is NotifyMessageDetail)
            {
                NotifyMessageDetail detail = message as NotifyMessageDetail;
                LoggerFactory.GetLogger().Info(string.Format("详细消息: {0}, {1}, {2}", message.MessageType, message.MessageContent, detail.DetailData.Count()));
                foreach (NotifyData data in detail.DetailData)
                {
                    // A missing insertDate becomes DateTime.MinValue rather than null.
                    SyncContent c = new SyncContent()
                    {
                        Id = data.id,
                        UId = data.uid,
                        UserId = data.userId,
                        ToUserId = detail.ToUserId,
                        Json = data.messageContent,
                        SyncTypeNumber = data.messageType,
                        Datetime = data.insertDate ?? DateTime.MinValue,
                        Confirmed = data.confirmed,
                        StockFlowId = data.stockFlowId,
                        SdkUser = data.sdkUser,
                        ToSdkUser = data.toSdkUser,
                        FromSdkUser = data.fromSdkUser,
                        FromUserId = data.fromUserId,
                        Remarks = data.remarks
                    };
                    // Key is copied from SyncKey only after the initializer has set the fields, so
                    // it reflects this record's values.
                    c.Key = c.SyncKey;
                    contents.Add(c);
                }
            }
            var subscribers = NotifyConfiguration.GetSubscribers(message.MessageType);
            foreach (INotifySubscriber persistence in subscribers)
            {
                persistence.Process(message, contents);
            }
        }
        public static SyncClient Current { get; set; } = new SyncClient();

        /// <summary>
        /// Static, so the once-only guard covers every SyncClient instance, not just Current.
        /// </summary>
        private static volatile Int32 SyncInited = 0;
    }

    public class SyncPopupMessage
    {
        public long id { get; set; }
        public long uid { get; set; }
        public string message { get; set; }
        public string url { get; set; }
        public string title { get; set; }
        public DateTime createTime { get; set; }
        /// <summary>
        /// Unlike createTime, these two may be null.
        /// </summary>
        public DateTime? createdDatetime { get; set; }
        public DateTime? endDatetime { get; set; }
        public int clientPrintNotify { get; set; }
    }
}
