namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 新打印模板 (table clientPrintTemplate): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncClientPrintTemplate : Entity
    {
    }
}
