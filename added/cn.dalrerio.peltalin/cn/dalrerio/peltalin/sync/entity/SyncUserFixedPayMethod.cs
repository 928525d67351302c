namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 支付排序 (table userFixedPayMethod): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserFixedPayMethod : Entity
    {
    }
}
