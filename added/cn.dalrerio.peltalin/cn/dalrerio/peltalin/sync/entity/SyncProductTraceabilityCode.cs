namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品溯源码信息 (table productTraceabilityCode): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductTraceabilityCode : Entity
    {
    }
}
