namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of the clientSystemSettingPlan table: its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncClientSystemSettingPlan : Entity
    {
    }
}
