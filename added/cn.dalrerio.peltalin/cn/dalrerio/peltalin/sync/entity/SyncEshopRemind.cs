namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商家公告 (table eshopRemind): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncEshopRemind : Entity
    {
    }
}
