namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品单位关联 (table productUnitExchange): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductUnitExchange : Entity
    {
    }
}
