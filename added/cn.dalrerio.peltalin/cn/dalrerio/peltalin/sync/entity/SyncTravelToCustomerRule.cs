namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 散客转会员设置 (table travelToCustomerRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncTravelToCustomerRule : Entity
    {
    }
}
