namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 时段菜单 (table periodtimeMenu): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPeriodtimeMenu : Entity
    {
    }
}
