/*
 * Receives batch-inventory notifications, checks and parses their JSON content, and hands the work
 * to the product services on a background task. Process returns as soon as the task is started, so
 * the caller never waits for the outcome or sees it. Every problem is written to the log instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services;

namespace PeltaLin.ProductModule.Models
{
    /// <summary>
    /// 批量操作库存通知订阅者
    /// </summary>
    public class BatchOperateInventoryNotifySubscriber : INotifySubscriber
    {
        /// <summary>
        /// The notification type this subscriber reports through type; the sync call also receives
        /// it.
        /// </summary>
        private const int BatchOperateInventoryNotifyType = 799;

        public int type
        {
            get { return BatchOperateInventoryNotifyType; }
        }

        /// <summary>
        /// Null or empty content, unparsable JSON, or a batch id or partition that is zero or
        /// negative each end here, with at most a log entry and no sync.
        /// </summary>
        public void Process(FenlaTra.Entity.NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            if (message == null || string.IsNullOrEmpty(message.MessageContent))
            {
                return;
            }

            BatchOperateInventoryNotifyContent content = null;
            try
            {
                content = JsonHelper.ToObject<BatchOperateInventoryNotifyContent>(message.MessageContent);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("批量操作库存通知内容解析失败：" + message.MessageContent, e);
                return;
            }

            if (content == null || content.batchOperateId <= 0 || content.partition <= 0)
            {
                LoggerFactory.GetLogger().ErrorAsync("批量操作库存通知内容无效：" + message.MessageContent);
                return;
            }

            // The work is queued with StartNew and not awaited, so two messages processed back to
            // back can sync at the same time, and Process never throws for sync failures.
            System.Threading.Tasks.Task.Factory.StartNew(() => SyncBatchOperateInventory(content, message.MessageContent));
        }

        /// <summary>
        /// Runs on the background task. A false return is logged together with the service's error
        /// message. Any exception is caught and logged with the parsed content serialised back to
        /// JSON, so nothing escapes the task.
        /// </summary>
        private void SyncBatchOperateInventory(BatchOperateInventoryNotifyContent content, string messageContent)
        {
            try
            {
                string errorMessage;
                if (!InstanceFactory.Current.GetInstance<IProductServices>()
                        .SyncBatchOperateInventory(content.batchOperateId, content.partition, type, messageContent, out errorMessage))
                {
                    LoggerFactory.GetLogger().ErrorFormatAsync("批量操作库存通知处理失败，batchOperateId={0}，partition={1}，msg={2}",
                        content.batchOperateId, content.partition, errorMessage);
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("批量操作库存通知处理出错：" + JsonHelper.ToJson(content), e);
            }
        }
    }

    /// <summary>
    /// 批量操作库存通知内容
    /// </summary>
    public class BatchOperateInventoryNotifyContent
    {
        /// <summary>
        /// 批量操作ID
        /// </summary>
        public long batchOperateId { get; set; }

        /// <summary>
        /// 分区id
        /// </summary>
        public int partition { get; set; }
    }
}
