/*
 * Handles type-10000 notifications about product packages. For a detail message, each entry's JSON
 * messageContent is parsed as a SyncEntityRule. One SyncProductPack is built per uid, carrying the
 * entry's message type and sync uid plus the rule's tables, business type and sync version. Each
 * entry's packs are then written in one repository call. Messages that are not NotifyMessageDetail
 * are ignored.
 */
using cn.dalrerio.peltalin.sync.entity;
using Newtonsoft.Json;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using FenlaTra.Entity;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 监听商品服务端消息
    /// </summary>
    public class ProductsPackageNotificationSubscriber : INotifySubscriber
    {
        /// <summary>
        /// The fixed notification type this subscriber declares it handles.
        /// </summary>
        public int type => 10000;

        public void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            if (message is NotifyMessageDetail detailMessage)
            {
                // Taken once, so every pack from this message shares the same insert time.
                var insertDate = DateTime.Now;
                foreach (var data in detailMessage.DetailData)
                {
                    var packs = new List<SyncProductPack>();
                    // The repository is resolved from the container once per detail entry.
                    var repo = ObjectsContainer.GetObject<ISyncProductPackRepository>();
                    var messageDetail = JsonHelper.ToObject<SyncEntityRule>(data.messageContent);
                    // A null parse result, null uids or an empty list produces no packs for this
                    // entry.
                    if (messageDetail?.uids?.Count > 0)
                    {
                        foreach (var uid in messageDetail.uids)
                        {
                            // Serialized again for each uid, giving an identical string every
                            // time.
                            var tables = JsonHelper.ToJson(messageDetail.tables);
                            var pack = new SyncProductPack
                            {
                                InsertDate = insertDate,
                                MessageType = data.messageType,
                                Tables = tables,
                                ProductUid = uid,
                                SyncUid = data.uid,
                                businessType = messageDetail.businessType,
                                syncVersion = messageDetail.syncVersion
                            };
                            packs.Add(pack);
                        }
                    }
                    // Runs even when packs is empty. Example: entries with 3 uids and 0 uids lead
                    // to inserts of 3 and 0 packs.
                    repo.InsertSyncProductPack(packs);
                }
            }
        }
    }
}
