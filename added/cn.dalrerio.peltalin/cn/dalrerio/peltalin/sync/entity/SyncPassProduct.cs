namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 次卡 (table passProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPassProduct : Entity
    {
    }
}
