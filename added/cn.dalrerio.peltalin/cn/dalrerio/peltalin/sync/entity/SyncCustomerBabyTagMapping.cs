namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 宝宝标签映射 (table customerBabyTagMapping): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerBabyTagMapping : Entity
    {
    }
}
