namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 支付开关 (table payMethodSwitch): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPayMethodSwitch : Entity
    {
    }
}
