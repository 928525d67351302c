namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品设置过的供应商列表 (table productSupplierRange): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductSupplierRange : Entity
    {
    }
}
