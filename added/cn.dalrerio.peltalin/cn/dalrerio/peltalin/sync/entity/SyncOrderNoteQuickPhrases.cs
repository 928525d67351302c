namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 单据备注快速输入 (table orderNoteQuickPhrases): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncOrderNoteQuickPhrases : Entity
    {
    }
}
