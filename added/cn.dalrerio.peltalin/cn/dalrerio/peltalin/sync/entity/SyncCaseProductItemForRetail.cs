namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 零售版组装拆分 (table caseProductItemForRetail): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCaseProductItemForRetail : Entity
    {
    }
}
