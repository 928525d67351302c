namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 套餐促销 (table promotionCombo): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionCombo : Entity
    {
    }
}
