namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 开台必点商品 (table restaurantOpenTableProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncRestaurantOpenTableProduct : Entity
    {
    }
}
