namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 规则关联商品表 (table productReminderProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductReminderProduct : Entity
    {
    }
}
