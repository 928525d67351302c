namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 购物卡应用项目 (table shoppingCardBasis): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncShoppingCardBasis : Entity
    {
    }
}
