namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 服务费-桌台设置 (table userServiceFeeForTable): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserServiceFeeForTable : Entity
    {
    }
}
