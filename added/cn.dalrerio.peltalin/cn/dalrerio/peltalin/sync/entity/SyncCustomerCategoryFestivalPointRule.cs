namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 特殊节日多倍积分 (table customerCategoryFestivalPointRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerCategoryFestivalPointRule : Entity
    {
    }
}
