namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品分割明细信息 (table separableProductItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSeparableProductItem : Entity
    {
    }
}
