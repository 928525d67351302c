namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 人脸识别配置项 (table apiConfig): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncApiConfig : Entity
    {
    }
}
