namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品包装关联商品 (table productPackageMapping): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductPackageMapping : Entity
    {
    }
}
