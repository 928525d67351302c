namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 充值规则 (table chargeRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncChargeRule : Entity
    {
    }
}
