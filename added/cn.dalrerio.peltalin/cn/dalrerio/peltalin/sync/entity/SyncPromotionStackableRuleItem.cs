namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 叠加优化规则明细 (table promotionStackableRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionStackableRuleItem : Entity
    {
    }
}
