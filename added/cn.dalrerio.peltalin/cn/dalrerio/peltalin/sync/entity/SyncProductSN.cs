namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品序列号表 (table productSN): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductSN : Entity
    {
    }
}
