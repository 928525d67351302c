namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 服务项目类型 (table serviceProjectType): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncServiceProjectType : Entity
    {
    }
}
