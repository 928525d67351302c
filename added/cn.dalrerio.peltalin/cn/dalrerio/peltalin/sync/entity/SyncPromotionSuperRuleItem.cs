namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 自定义叠加规则明细 (table promotionSuperRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionSuperRuleItem : Entity
    {
    }
}
