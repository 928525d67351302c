namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品库存小于0禁售信息 (table productLimitStockSetting): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductLimitStockSetting : Entity
    {
    }
}
