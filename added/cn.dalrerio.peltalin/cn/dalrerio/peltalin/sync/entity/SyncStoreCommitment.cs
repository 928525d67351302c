namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商家承诺书 (table storeCommitment): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncStoreCommitment : Entity
    {
    }
}
