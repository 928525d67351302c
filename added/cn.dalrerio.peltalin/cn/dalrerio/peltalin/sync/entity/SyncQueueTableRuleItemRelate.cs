namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 排队等位桌型关联桌号 (table queueTableRuleItemRelate): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncQueueTableRuleItemRelate : Entity
    {
    }
}
