namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 网单状态子表 (table productOrderExt): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductOrderExt : Entity
    {
    }
}
