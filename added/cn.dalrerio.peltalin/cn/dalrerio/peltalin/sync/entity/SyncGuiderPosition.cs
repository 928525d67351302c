namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 导购员工位 (table guiderPosition): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncGuiderPosition : Entity
    {
    }
}
