namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 最新进货价 (table productPrice): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductPrice : Entity
    {
    }
}
