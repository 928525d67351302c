/*
 * Refreshes cached data after a sync run. It walks the synced items, and for each one whose entity
 * name equals the SyncUserConfig member of NEWSYNCDSLENUM, it tells the user-config repository to
 * reload its cache. Nothing happens when the definition carries no items.
 */
using PeltaLin.Domain.Repositories;
using cn.dalrerio.peltalin.sync;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.ScaleTool.Models.Sync
{
    internal static class SyncManager
    {
        internal static void ClearCasheAfterSync(SyncDefinition syncDefinition, bool result)
        {
            var systemSettingrepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            IList<SyncDefinitionItem> syncDefinitionItems = syncDefinition.syncDefinitionItems;
            if (syncDefinitionItems != null)//说明不是首次同步
            {
                try
                {
                    foreach (SyncDefinitionItem syncDefinitionItem in syncDefinitionItems)
                    {
                        NEWSYNCDSLENUM newSyncDslEnum = NEWSYNCDSLENUM.SyncNone;
                        try
                        {
                            var type = typeof(NEWSYNCDSLENUM);
                            // Only an exact, case-sensitive name match is parsed; any other entity
                            // name leaves the value at SyncNone.
                            if (System.Enum.GetNames(type).Any(o => o == syncDefinitionItem.entityName))
                            {
                                newSyncDslEnum = (NEWSYNCDSLENUM)System.Enum.Parse(type, syncDefinitionItem.entityName);
                            }
                        }
                        catch (System.ArgumentNullException) { }
                        catch (System.ArgumentException) { }

                        if (newSyncDslEnum == NEWSYNCDSLENUM.SyncUserConfig)
                        {
                            // 获取用户配置表 配置信息
                            var repository = ObjectsContainer.GetObject<IUserConfigRepository>();
                            // This runs once per matching item, so several SyncUserConfig items in
                            // one sync reload the cache several times.
                            repository.RefreshCache();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // An exception ends the loop, so items after the failing one are not checked;
                    // the error is only logged.
                    LoggerFactory.GetLogger().ErrorAsync("Sync之后清理缓存数据时异常：" + e.ToString());
                }
            }
        }
    }
}
