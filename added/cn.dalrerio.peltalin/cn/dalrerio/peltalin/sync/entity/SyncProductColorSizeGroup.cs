namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品颜色尺码组 (table productColorSizeGroup): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductColorSizeGroup : Entity
    {
    }
}
