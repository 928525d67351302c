namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 班次规则 (table guiderScheduleRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncGuiderScheduleRule : Entity
    {
    }
}
