namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 优惠券叠加规则 (table promotionStackableRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionStackableRule : Entity
    {
    }
}
