namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商户联盟任务 (table promotionCouponAlliance): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionCouponAlliance : Entity
    {
    }
}
