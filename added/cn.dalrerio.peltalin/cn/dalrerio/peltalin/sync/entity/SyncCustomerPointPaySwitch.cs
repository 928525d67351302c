namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 外部积分支付 (table customerPointPaySwitch): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerPointPaySwitch : Entity
    {
    }
}
