namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of RFID商品绑定 (table rfidProductBinding): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncRfidProductBinding : Entity
    {
    }
}
