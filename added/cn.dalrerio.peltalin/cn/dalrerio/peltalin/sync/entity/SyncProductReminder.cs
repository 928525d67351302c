namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 周期性商品 (table productReminder): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductReminder : Entity
    {
    }
}
