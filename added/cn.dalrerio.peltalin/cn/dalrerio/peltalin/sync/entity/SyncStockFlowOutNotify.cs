namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 调货出库 (table stockFlowOutNotify): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncStockFlowOutNotify : Entity
    {
    }
}
