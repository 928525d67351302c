namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 赠送促销 (table promotionGift): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionGift : Entity
    {
    }
}
