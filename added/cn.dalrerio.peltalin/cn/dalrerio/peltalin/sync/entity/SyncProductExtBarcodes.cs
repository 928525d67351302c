namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品条码拓展表 (table productExtBarcodes): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductExtBarcodes : Entity
    {
    }
}
