namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 预付卡规则 (table prepaidCardRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPrepaidCardRule : Entity
    {
    }
}
