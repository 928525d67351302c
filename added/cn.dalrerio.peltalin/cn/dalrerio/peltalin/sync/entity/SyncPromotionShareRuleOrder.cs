namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 自定义共享规则订单级 (table promotionShareRuleOrder): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionShareRuleOrder : Entity
    {
    }
}
