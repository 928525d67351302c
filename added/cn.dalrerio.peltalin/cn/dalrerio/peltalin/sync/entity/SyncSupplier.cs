namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品供应商 (table supplier): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSupplier : Entity
    {
    }
}
