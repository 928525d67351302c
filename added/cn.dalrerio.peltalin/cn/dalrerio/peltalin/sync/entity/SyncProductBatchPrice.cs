namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 批次价格表 (table productBatchPrice): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductBatchPrice : Entity
    {
    }
}
