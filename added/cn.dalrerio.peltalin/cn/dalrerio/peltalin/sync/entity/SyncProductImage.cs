namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品图片 (table productImage): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductImage : Entity
    {
    }
}
