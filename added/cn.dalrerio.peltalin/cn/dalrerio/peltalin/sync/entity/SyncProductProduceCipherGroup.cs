namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 菜品暗码组配置表 (table productProduceCipherGroup): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductProduceCipherGroup : Entity
    {
    }
}
