namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 用户配置 (table userOption): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserOption : Entity
    {
    }
}
