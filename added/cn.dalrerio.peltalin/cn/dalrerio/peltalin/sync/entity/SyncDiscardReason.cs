namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 报损理由 (table discardReason): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncDiscardReason : Entity
    {
    }
}
