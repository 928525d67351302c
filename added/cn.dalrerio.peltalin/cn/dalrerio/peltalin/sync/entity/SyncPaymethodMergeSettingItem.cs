namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 银行直连通道合并设置 (table paymethodMergeSettingItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPaymethodMergeSettingItem : Entity
    {
    }
}
