namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 在线模板订货记录 (table productRequest): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductRequest : Entity
    {
    }
}
