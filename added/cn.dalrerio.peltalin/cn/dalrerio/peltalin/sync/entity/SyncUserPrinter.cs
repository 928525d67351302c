namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 打印设备 (table userPrinter): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserPrinter : Entity
    {
    }
}
