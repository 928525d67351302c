namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 微会员卡配置 (table wxCardConfig): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncWxCardConfig : Entity
    {
    }
}
