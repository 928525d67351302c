namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 导购员班次规则 (table guiderScheduleSetting): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncGuiderScheduleSetting : Entity
    {
    }
}
