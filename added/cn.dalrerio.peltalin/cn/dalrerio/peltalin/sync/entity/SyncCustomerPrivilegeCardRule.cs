namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 会员权益卡规则 (table customerPrivilegeCardRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerPrivilegeCardRule : Entity
    {
    }
}
