namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 用户牌号规则 (table userBrandNoRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserBrandNoRule : Entity
    {
    }
}
