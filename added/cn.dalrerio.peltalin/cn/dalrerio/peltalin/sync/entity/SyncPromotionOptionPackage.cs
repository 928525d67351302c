namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 组合套餐促销 (table promotionOptionPackage): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionOptionPackage : Entity
    {
    }
}
