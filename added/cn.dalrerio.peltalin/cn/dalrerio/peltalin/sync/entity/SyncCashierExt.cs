namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 收银扩展信息 (table cashierExt): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCashierExt : Entity
    {
    }
}
