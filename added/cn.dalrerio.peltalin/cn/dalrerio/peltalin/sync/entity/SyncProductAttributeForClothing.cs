namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 服装商品属性信息表 (table productAttributeForClothing): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductAttributeForClothing : Entity
    {
    }
}
