namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 通用券码支持限定工号可用 (table promotionAssignCashier): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionAssignCashier : Entity
    {
    }
}
