namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 小票机打印设备 (table clientPrinter): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncClientPrinter : Entity
    {
    }
}
