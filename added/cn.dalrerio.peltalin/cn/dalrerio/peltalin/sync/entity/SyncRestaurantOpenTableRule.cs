namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 开台必点规则 (table restaurantOpenTableRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncRestaurantOpenTableRule : Entity
    {
    }
}
