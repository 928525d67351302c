namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品包装扩展信息 (table productPackageOption): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductPackageOption : Entity
    {
    }
}
