namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品颜色尺码 (table productColorSize): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductColorSize : Entity
    {
    }
}
