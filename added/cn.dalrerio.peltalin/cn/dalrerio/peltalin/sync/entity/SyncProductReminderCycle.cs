namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 多周期性商品 (table productReminderCycle): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductReminderCycle : Entity
    {
    }
}
