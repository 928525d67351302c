using cn.dalrerio.peltalin.sync;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Reads a received sync row into its entity type (the sync library's SyncEntityConverter),
    /// under the name the till's sync filters call.
    /// </summary>
    public static class SyncToSyncEntity
    {
        public static T ToSyncEntity<T>(SyncDefinitionItem item) where T : class, new()
        {
            return item.ToSyncEntity<T>();
        }
    }
}
