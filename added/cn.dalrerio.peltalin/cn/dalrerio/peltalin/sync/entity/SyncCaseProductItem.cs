namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 原材料配方表 (table caseProductItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCaseProductItem : Entity
    {
    }
}
