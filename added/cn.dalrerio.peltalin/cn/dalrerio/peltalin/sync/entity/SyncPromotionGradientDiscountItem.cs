namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 阶梯折扣设置子项目 (table promotionGradientDiscountItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionGradientDiscountItem : Entity
    {
    }
}
