namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 自定义排序规则明细 (table promotionSortRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionSortRuleItem : Entity
    {
    }
}
