namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 时段菜单隐藏商品 (table periodtimeMenuHideProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPeriodtimeMenuHideProduct : Entity
    {
    }
}
