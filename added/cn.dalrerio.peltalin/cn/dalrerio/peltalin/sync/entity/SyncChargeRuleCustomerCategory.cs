namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 充值规则会员等级 (table chargeRuleCustomerCategory): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncChargeRuleCustomerCategory : Entity
    {
    }
}
