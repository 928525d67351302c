namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 门店客户端设置方案生效设备 (table clientSystemSettingPlanAssignmentDevice): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncClientSystemSettingPlanAssignmentDevice : Entity
    {
    }
}
