namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 用户多语言文本映射表 (table userLocalization): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserLocalization : Entity
    {
    }
}
