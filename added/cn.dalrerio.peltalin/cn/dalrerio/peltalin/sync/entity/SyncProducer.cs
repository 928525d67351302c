namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 生产人员 (table producer): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProducer : Entity
    {
    }
}
