namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 会员标签分组 (table customerTagGroup): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerTagGroup : Entity
    {
    }
}
