namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 门店颜色尺码库 (table productColorSizeBase): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductColorSizeBase : Entity
    {
    }
}
