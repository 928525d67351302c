namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 快捷键配置 (table shortcutKey): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncShortcutKey : Entity
    {
    }
}
