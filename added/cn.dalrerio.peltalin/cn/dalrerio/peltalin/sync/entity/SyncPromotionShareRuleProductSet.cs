namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 自定义共享规则商品级组合 (table promotionShareRuleProductSet): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionShareRuleProductSet : Entity
    {
    }
}
