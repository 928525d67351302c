namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 用户全局配置 (table userConfig): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserConfig : Entity
    {
    }
}
