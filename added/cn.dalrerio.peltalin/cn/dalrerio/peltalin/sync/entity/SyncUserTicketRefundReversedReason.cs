namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 反结账退货时输入原因 (table userTicketRefundReversedReason): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserTicketRefundReversedReason : Entity
    {
    }
}
