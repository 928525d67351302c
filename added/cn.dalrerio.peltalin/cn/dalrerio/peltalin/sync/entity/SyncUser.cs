namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 用户 (table user): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUser : Entity
    {
    }
}
