namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 购物卡消费规则 (table shoppingCardRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncShoppingCardRule : Entity
    {
    }
}
