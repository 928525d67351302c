namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 积分兑换商品配置 (table customerPointExchangeProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerPointExchangeProduct : Entity
    {
    }
}
