namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 收银员商品分类权限 (table cashierProductAuth): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCashierProductAuth : Entity
    {
    }
}
