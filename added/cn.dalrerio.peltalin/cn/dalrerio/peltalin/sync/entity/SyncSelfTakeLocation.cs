namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 网点信息 (table selfTakeLocation): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSelfTakeLocation : Entity
    {
    }
}
