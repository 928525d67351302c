namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 云端商品唯一码规则 (table productUniqueCodeRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductUniqueCodeRule : Entity
    {
    }
}
