namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 券促销 (table promotionCoupon): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionCoupon : Entity
    {
    }
}
