namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 货流批次信息 (table stockFlowItemBatch): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncStockFlowItemBatch : Entity
    {
    }
}
