namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 收银员权限 (table cashierAuth): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCashierAuth : Entity
    {
    }
}
