namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of uhfRFID商品绑定 (table uhfRfidProductBinding): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUhfRfidProductBinding : Entity
    {
    }
}
