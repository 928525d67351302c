namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 通用券码快捷按钮 (table posShowCustomCodeRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPosShowCustomCodeRule : Entity
    {
    }
}
