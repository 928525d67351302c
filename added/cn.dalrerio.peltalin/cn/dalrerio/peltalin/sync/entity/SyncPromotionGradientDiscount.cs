namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 阶梯折扣设置 (table promotionGradientDiscount): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionGradientDiscount : Entity
    {
    }
}
