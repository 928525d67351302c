namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 返现促销 (table promotionCashBack): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionCashBack : Entity
    {
    }
}
