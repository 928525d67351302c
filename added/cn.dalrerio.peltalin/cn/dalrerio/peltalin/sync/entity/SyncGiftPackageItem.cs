namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 礼品包详情 (table giftPackageItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncGiftPackageItem : Entity
    {
    }
}
