namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 换购信息 (table promotionProductRedemptionNew): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionProductRedemptionNew : Entity
    {
    }
}
