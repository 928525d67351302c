namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 桌号 (table restaurantTable): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncRestaurantTable : Entity
    {
    }
}
