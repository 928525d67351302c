namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 场景营销商品选择规则 (table sceneMarketingProductSelectionRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSceneMarketingProductSelectionRuleItem : Entity
    {
    }
}
