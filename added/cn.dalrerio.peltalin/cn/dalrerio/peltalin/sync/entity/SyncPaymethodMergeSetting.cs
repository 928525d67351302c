namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 第三方被扫支付合并设置 (table paymethodMergeSetting): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPaymethodMergeSetting : Entity
    {
    }
}
