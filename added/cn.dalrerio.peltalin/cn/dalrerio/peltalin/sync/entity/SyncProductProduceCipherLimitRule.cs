namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 菜品暗码排除规则表 (table productProduceCipherLimitRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductProduceCipherLimitRule : Entity
    {
    }
}
