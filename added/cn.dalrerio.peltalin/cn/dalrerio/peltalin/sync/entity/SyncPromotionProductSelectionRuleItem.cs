namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 满额返现参与的商品 (table promotionProductSelectionRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionProductSelectionRuleItem : Entity
    {
    }
}
