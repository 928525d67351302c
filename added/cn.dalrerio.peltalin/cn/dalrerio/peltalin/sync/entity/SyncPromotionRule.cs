namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 促销规则 (table promotionRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionRule : Entity
    {
    }
}
