namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 宝宝标签组 (table customerBabyTagGroup): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerBabyTagGroup : Entity
    {
    }
}
