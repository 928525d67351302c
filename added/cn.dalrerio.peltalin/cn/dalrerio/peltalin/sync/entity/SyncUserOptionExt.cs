namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 用户配置拓展信息 (table userOptionExt): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserOptionExt : Entity
    {
    }
}
