namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品分类积分配置 (table categoryPointRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCategoryPointRule : Entity
    {
    }
}
