namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 电子发票开票设置 (table invoiceUserSetting): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncInvoiceUserSetting : Entity
    {
    }
}
