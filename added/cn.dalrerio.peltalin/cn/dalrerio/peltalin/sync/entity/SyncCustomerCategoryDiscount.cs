namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 会员商品分类折扣 (table customerCategoryDiscount): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCustomerCategoryDiscount : Entity
    {
    }
}
