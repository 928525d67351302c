namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 打折与特价促销 (table promotionProductDiscount): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionProductDiscount : Entity
    {
    }
}
