namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 用户操作原因参数 (table userOperationReason): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserOperationReason : Entity
    {
    }
}
