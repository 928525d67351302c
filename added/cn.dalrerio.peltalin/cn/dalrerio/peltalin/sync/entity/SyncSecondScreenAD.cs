namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 副屏广告 (table secondScreenAD): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSecondScreenAD : Entity
    {
    }
}
