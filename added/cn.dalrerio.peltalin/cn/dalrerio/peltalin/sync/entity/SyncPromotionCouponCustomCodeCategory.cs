namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 通用券分类 (table promotionCouponCustomCodeCategory): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionCouponCustomCodeCategory : Entity
    {
    }
}
