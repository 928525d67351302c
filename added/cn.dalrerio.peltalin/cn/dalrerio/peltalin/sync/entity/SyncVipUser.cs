namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 新供应链配置 (table vipUser): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncVipUser : Entity
    {
    }
}
