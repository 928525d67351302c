namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 销售单据标签分组 (table userTicketTagGroup): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserTicketTagGroup : Entity
    {
    }
}
