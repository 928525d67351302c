namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 支付宝碰一下会员服务对接 (table alipayBPaasNfcMemberSetting): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncAlipayBPaasNfcMemberSetting : Entity
    {
    }
}
