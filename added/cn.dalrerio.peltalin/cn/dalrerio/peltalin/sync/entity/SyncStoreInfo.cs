namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商家摊位信息 (table storeInfo): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncStoreInfo : Entity
    {
    }
}
