namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 质检菜品配置表 (table productAIQualityControlReminder): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductAIQualityControlReminder : Entity
    {
    }
}
