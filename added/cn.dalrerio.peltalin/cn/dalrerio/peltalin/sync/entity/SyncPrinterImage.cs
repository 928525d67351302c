namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 小票图片信息 (table printerImage): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPrinterImage : Entity
    {
    }
}
