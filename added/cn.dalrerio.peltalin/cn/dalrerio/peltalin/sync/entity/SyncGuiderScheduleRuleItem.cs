namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 班次规则明细 (table guiderScheduleRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncGuiderScheduleRuleItem : Entity
    {
    }
}
