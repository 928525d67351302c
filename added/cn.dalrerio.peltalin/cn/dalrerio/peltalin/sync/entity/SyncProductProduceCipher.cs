namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 菜品暗码配置表 (table productProduceCipher): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductProduceCipher : Entity
    {
    }
}
