namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 开台必点桌台 (table restaurantOpenTableArea): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncRestaurantOpenTableArea : Entity
    {
    }
}
