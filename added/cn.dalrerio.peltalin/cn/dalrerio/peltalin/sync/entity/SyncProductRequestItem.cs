namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 在线模板订货记录明细 (table productRequestItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductRequestItem : Entity
    {
    }
}
