namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 第三方通用券 (table couponPaySwitch): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCouponPaySwitch : Entity
    {
    }
}
