/*
 * Reacts to synced restaurant area records during the MergeToPosClientStart stage. Each item is
 * logged with the application state and its JSON, and a record that converts successfully makes
 * the Chinese food space view model reload all areas.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;

namespace PosTouch.Config.SyncFilters
{
    internal class SyncRestaurantAreaFilter : ISyncFilter
    {
        #region ISyncFilter 成员

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                // The type's Name keeps this entry equal to the sync entity class name.
                return new[]
                           {
                               typeof(cn.dalrerio.peltalin.sync.entity.SyncRestaurantArea).Name
                           };
            }
        }

        public SyncState FilterInState
        {
            get
            {
                return SyncState.MergeToPosClientStart;
            }
        }

        public bool Filter(SyncDefinitionItem data)
        {
            if (data == null) return false;
            // Logged asynchronously, so the record is written without waiting for the log call to
            // finish.
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync(string.Format("ApplicationState:{0}, data:{1}", PosClientContext.ApplicationState.ToString(), PeltaLin.Infrastructure.Data.JsonHelper.ToJson(data)));
            var sycnArea = data.ToSyncEntity<cn.dalrerio.peltalin.sync.entity.SyncRestaurantArea>();
            if (sycnArea != null)
            {
                // The whole area list is reloaded, not just the changed area, and the record's own
                // fields are not read.
                PosTouch.ViewModels.ChineseFoodPage.ChineseFoodSpaceManageViewModel.Current.RefreshAllArea();
            }
            // False is returned on every path, whether or not a refresh took place.
            return false;
        }
        #endregion
    }
}
