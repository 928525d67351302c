namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 餐厅区域 (table restaurantArea): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncRestaurantArea : Entity
    {
    }
}
