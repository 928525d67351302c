namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 验收通知 (table chainStoreReceiveSheet): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncChainStoreReceiveSheet : Entity
    {
    }
}
