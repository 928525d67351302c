namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 条码秤格式信息 (table barcodeDataFormat): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncBarcodeDataFormat : Entity
    {
    }
}
