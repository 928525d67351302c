namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品标签信息 (table productTag): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductTag : Entity
    {
    }
}
