namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 原材料配方扩展表 (table caseProductItemExt): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCaseProductItemExt : Entity
    {
    }
}
