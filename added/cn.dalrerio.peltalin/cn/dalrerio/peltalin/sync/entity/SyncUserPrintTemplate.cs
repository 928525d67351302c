namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 标签打印模板 (table userPrintTemplate): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserPrintTemplate : Entity
    {
    }
}
