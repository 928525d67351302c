/*
 * A notify subscriber whose type number comes from the constructor, so one class can serve several
 * message types. When StockFlowControllerEnable is "1", the default when unset, it runs
 * SyncManager.SyncByTypeNumber on each sync content in order.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    public class StoreFlowSyncHandler : INotifySubscriber
    {
        public StoreFlowSyncHandler(int type)
        {
            this.type = type;
        }

        public int type { get; set; }

        public void Process(FenlaTra.Entity.NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (systemSettingRepository.GetValue(SystemSettingKey.StockFlowControllerEnable, "1") != "1")
            {
                return;
            }

            // An exception from one content is logged and the loop goes on, so a single failure
            // does not stop the remaining contents.
            foreach (var content in syncContents)
            {
                try
                {
                    SyncManager.SyncByTypeNumber(content);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("货流SYNC 处理失败！", ex);
                }
            }
        }

       
    }
}
