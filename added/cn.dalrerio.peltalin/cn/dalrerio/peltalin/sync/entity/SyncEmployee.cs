namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 收银员默认导购员 (table employee): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncEmployee : Entity
    {
    }
}
