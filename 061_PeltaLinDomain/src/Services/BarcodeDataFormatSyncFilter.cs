/*
 * Sync filter for the SyncBarcodeDataFormat entity that runs at the SaveToDatabase stage. Both
 * Filter overloads raise the same BarcodeFormatReset system-module event, so listeners reload
 * barcode formats. The overload taking a SyncDefinitionItem does so per non-null item. The
 * overload taking a SelectResult does so on every call. A private lock serializes these raises
 * across threads.
 */
namespace PeltaLin.Domain.Services
{
    using cn.dalrerio.peltalin.sync;
    using PeltaLin.Domain.Objects;
    using cn.dalrerio.peltalin.sync.query;
    using PeltaLin.Domain.Events;
    using System.Collections.Generic;

    /// <summary>
    /// 条码格式自定义同步规则
    /// </summary>
    internal class BarcodeDataFormatSyncFilter : ISyncFilter, IFirstSyncFilter
    {
        /// <summary>
        /// Instance-level lock shared by both Filter overloads, so two resets from this filter
        /// never raise at the same time.
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// 存储修改进行中状态，同步过滤器
        /// </summary>
        public SyncState FilterInState
        {
            // Ties the filter to the SaveToDatabase sync state.
            get { return SyncState.SaveToDatabase; }
        }

        /// <summary>
        /// 同步框架的SyncEntry对象，只有当ISyncFilter为IFirstSyncFilter类型时，该属性被设置（框架注入）
        /// </summary>
        public SyncEntry SyncEntry { get; set; }

        /// <summary>
        /// 过滤同步实体的名称
        /// </summary>
        public IEnumerable<string> FilterSyncEntitieNames
        {
            // A new single-entry array is built on each read. Only the SyncBarcodeDataFormat
            // entity is matched.
            get { return new string[] { "SyncBarcodeDataFormat" }; }
        }

        /// <summary>
        /// 条码更新时，重新加载内存对象
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Filter(SyncDefinitionItem data)
        {
            // A null item raises nothing. The method returns false on this path and on the raising
            // path alike.
            if (data == null)
                return false;

            lock (lockObj)
            {
                // The event carries no item data. Listeners receive only the reset action, not
                // which format changed.
                SystemModuleEvent.Current.RaiseEvent(new SystemModuleArgs(SystemModuleEventAction.BarcodeFormatReset));
            }

            return false;
        }

        /// <summary>
        /// The entity name and the rows are not inspected. Any call, even with an empty result,
        /// raises the reset.
        /// </summary>
        public void Filter(string syncEntityName, SelectResult rows)
        {
            lock (lockObj)
            {
                SystemModuleEvent.Current.RaiseEvent(new SystemModuleArgs(SystemModuleEventAction.BarcodeFormatReset));
            }
        }
    }
}
