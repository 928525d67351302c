namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 导购员标签映射 (table guiderTagMapping): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncGuiderTagMapping : Entity
    {
    }
}
