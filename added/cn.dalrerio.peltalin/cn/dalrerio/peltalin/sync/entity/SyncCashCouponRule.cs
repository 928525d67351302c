namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 代金券规则 (table cashCouponRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCashCouponRule : Entity
    {
    }
}
