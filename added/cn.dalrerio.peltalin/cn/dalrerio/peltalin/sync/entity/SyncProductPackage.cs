namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品包装信息 (table productPackage): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductPackage : Entity
    {
    }
}
