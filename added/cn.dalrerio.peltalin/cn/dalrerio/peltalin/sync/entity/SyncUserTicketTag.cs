namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 销售单据标签 (table userTicketTag): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserTicketTag : Entity
    {
    }
}
