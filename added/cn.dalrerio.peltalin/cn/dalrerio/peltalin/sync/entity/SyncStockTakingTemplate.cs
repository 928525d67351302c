namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 盘点模板 (table stockTakingTemplate): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncStockTakingTemplate : Entity
    {
    }
}
