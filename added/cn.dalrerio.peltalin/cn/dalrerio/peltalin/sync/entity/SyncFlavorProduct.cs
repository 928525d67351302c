namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 口味消耗商品配置 (table flavorProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncFlavorProduct : Entity
    {
    }
}
