/*
 * Handles notify messages of type 2000 that carry new web orders. When OpenOrRejectPosOrder is
 * "1", which is also the default when unset, and the message is a NotifyMessageDetail with
 * entries, the first entry is parsed as a pending web order. That order is handed to
 * ThreadManagerOld.webOrderAction. Three outcomes are logged: handled, no entries, and switch off.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using System.Linq;
using FenlaTra.Entity;

namespace PosTouch.Config.SyncFilters
{
    class ProductOrderHandler : INotifySubscriber
    {
        public int type { get { return 2000; } }

        public void Process(FenlaTra.Entity.NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (systemSettingRepository.GetValue(SystemSettingKey.OpenOrRejectPosOrder, "1") == "1")
            {
                NotifyMessageDetail detail = message as NotifyMessageDetail;
                if (detail != null)
                {
                    // Only the first detail entry is used; any later entries are ignored.
                    if (detail.DetailData.Count > 0)
                    {
                        NewPendingWebOrder pendWebOrder = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<NewPendingWebOrder>(detail.DetailData.FirstOrDefault().messageContent);
                        ThreadManagerOld.webOrderAction(pendWebOrder);
                        LoggerFactory.GetLogger().Info(string.Format("收到网单消息: {0}, {1}", message.MessageType, message.MessageContent));
                        LoggerFactory.GetLogger().Debug(string.Format("收到Sync网单消息: {0}", detail.DetailData.FirstOrDefault().messageContent));
                    }
                    else
                    {
                        LoggerFactory.GetLogger().Info(string.Format("无法拉取的网单消息: {0}, {1}", message.MessageType, message.MessageContent));
                    }
                }
            }
            else
            {
                // A message that is not a NotifyMessageDetail is dropped without any log entry,
                // unlike this branch.
                LoggerFactory.GetLogger().Info(string.Format("网单消息开关未开启: {0}, {1}", message.MessageType, message.MessageContent));
            }
        }
    }
}
