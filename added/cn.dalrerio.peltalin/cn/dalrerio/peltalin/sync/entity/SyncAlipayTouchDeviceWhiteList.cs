namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 支付宝碰一下设备白名单 (table alipayTouchDeviceWhiteList): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncAlipayTouchDeviceWhiteList : Entity
    {
    }
}
