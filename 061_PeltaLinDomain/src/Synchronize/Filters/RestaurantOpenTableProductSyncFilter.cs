/*
 * Sync filter for SyncRestaurantOpenTableProduct rows in the Received state. It edits the received
 * result set in place, replacing a null or empty promotionRuleUid value with the string "0" in
 * every row. The overload that takes a SyncDefinitionItem does nothing and returns false.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;
using cn.dalrerio.peltalin.sync.entity;
using cn.dalrerio.peltalin.sync.query;
using System.Collections.Generic;

namespace PeltaLin.Domain.Synchronize.Filters
{
    /// <summary>
    /// 计时计份开台商品过滤器
    /// </summary>
    class RestaurantOpenTableProductSyncFilter : ISyncFilter, IFirstSyncFilter
    {
        /// <summary>
        /// 指定关心的实体名称
        /// </summary>
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new[] { typeof(SyncRestaurantOpenTableProduct).Name };
            }
        }

        public SyncEntry SyncEntry { get; set; }
        /// <summary>
        /// 指定关心的同步状态
        /// </summary>
        public SyncState FilterInState
        {
            get
            {
                return SyncState.Received;
            }
        }

        public void Filter(string syncEntityName, SelectResult rows)
        {          
            var mapping=this.FindFieldIndexs(rows, new string[] { "promotionRuleUid" });
            var index = -1;
            //规则UID为空设置为0
            for (int i = 0, row = rows.rowResults.Count; i < row; i++)
            {
                // The mapping is checked again for every row even though it does not change. A
                // missing or negative index leaves every row untouched.
                if (mapping.TryGetValue("promotionRuleUid", out index) && index >= 0)
                {
                    // Null is turned into an empty string here, so null and "" are both replaced.
                    // For example, a row whose promotionRuleUid is null ends up holding "0", while
                    // "123" is kept as it is.
                    var value = rows.rowResults[i].values[index]?.ToString() ?? "";
                    if (string.IsNullOrEmpty(value))
                    {
                        rows.rowResults[i].values[index] = "0";
                    }
                }
            }
        }

        public bool Filter(SyncDefinitionItem data)
        {
            return false;
        }
    }
}
