namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 单位规格 (table productUnit): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductUnit : Entity
    {
    }
}
