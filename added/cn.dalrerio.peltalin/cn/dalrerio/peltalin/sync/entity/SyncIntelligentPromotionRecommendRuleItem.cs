namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 优惠智能推荐明细 (table intelligentPromotionRecommendRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncIntelligentPromotionRecommendRuleItem : Entity
    {
    }
}
