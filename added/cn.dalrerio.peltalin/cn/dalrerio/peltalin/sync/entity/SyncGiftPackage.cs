namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 礼品包规则 (table giftPackage): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncGiftPackage : Entity
    {
    }
}
