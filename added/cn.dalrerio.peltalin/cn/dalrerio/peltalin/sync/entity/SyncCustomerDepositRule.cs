namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 会员押金规则 (table customerDepositRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerDepositRule : Entity
    {
    }
}
