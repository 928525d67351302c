namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 多服务次卡 (table passProductItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPassProductItem : Entity
    {
    }
}
