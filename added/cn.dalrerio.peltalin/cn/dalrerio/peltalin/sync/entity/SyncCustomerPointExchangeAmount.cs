namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 多级积分抵现 (table customerPointExchangeAmount): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerPointExchangeAmount : Entity
    {
    }
}
