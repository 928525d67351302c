namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 库存序列号 (table stockFlowItemSN): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncStockFlowItemSN : Entity
    {
    }
}
