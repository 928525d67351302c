namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 排队自主订单 (table selfServiceOrderItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSelfServiceOrderItem : Entity
    {
    }
}
