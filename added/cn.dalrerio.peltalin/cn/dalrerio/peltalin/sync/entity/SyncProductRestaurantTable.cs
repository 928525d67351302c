namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品关联桌台 (table productRestaurantTable): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductRestaurantTable : Entity
    {
    }
}
