namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 快捷菜单 (table clientMenu): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncClientMenu : Entity
    {
    }
}
