namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 挂账主体信息 (table debtUser): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncDebtUser : Entity
    {
    }
}
