namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 第二件半价 (table promotionSecondProductHalfPriceGroup): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionSecondProductHalfPriceGroup : Entity
    {
    }
}
