namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 自定义支付方式支持限定工号可用 (table customPayMethodAssignCashier): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomPayMethodAssignCashier : Entity
    {
    }
}
