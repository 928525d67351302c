namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 网单更新 (table productOrderEx): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductOrderEx : Entity
    {
    }
}
