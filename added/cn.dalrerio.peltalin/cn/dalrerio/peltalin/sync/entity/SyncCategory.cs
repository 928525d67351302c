namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品分类 (table category): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCategory : Entity
    {
    }
}
