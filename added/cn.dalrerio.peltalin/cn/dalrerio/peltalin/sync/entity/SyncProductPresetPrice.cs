namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品时价关联配置 (table productPresetPrice): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductPresetPrice : Entity
    {
    }
}
