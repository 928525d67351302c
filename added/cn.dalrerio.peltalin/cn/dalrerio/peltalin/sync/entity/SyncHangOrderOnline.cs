namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 挂单线上支付信息 (table hangOrderOnline): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncHangOrderOnline : Entity
    {
    }
}
