/*
 * Reads and deletes the stock-taking entry of the business cache, getting the cache repository
 * from the object container on each call.
 */
namespace PeltaLin.StockTakingModule
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using System;
    using System.Collections.Generic;

    public class PageMainViewModel : Bindable
    {
        public PageMainViewModel()
        {
        }

        #region 缓存操作
        /// <summary>
        /// Returns the entry's StateJson parsed into a dictionary, or null when no entry exists or
        /// its DataJson is null or empty.
        /// </summary>
        internal Dictionary<string, object> CheckBusinessCache()
        {
            BusinessDataCache businessDataCache = ObjectsContainer.GetObject<IBusinessCacheRepository>(false).GetCacheByUid(BusinessDataCacheType.StockTaking, 0L);
            if (businessDataCache != null && (!String.IsNullOrEmpty(businessDataCache.DataJson)))
            {
                return JsonHelper.ToObject<Dictionary<String, Object>>(businessDataCache.StateJson, null);
            }
            return null;
        }

        /// <summary>
        /// Removes the same stock-taking entry, with uid 0, that CheckBusinessCache reads.
        /// </summary>
        internal void DeleteBusinessCache()
        {
            ObjectsContainer.GetObject<IBusinessCacheRepository>(false).DeleteCacheByUid(BusinessDataCacheType.StockTaking, 0L);
        }
        #endregion
    }
}
