namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 场景营销规则 (table sceneMarketingRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSceneMarketingRule : Entity
    {
    }
}
