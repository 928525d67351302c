namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 套盒促销 (table passProductPromotion): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPassProductPromotion : Entity
    {
    }
}
