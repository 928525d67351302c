namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 拒绝调货退货 (table stockFlowOutReturnNotify): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncStockFlowOutReturnNotify : Entity
    {
    }
}
