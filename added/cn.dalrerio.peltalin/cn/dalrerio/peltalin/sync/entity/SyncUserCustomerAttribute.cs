namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 会员新增项配置 (table userCustomerAttribute): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserCustomerAttribute : Entity
    {
    }
}
