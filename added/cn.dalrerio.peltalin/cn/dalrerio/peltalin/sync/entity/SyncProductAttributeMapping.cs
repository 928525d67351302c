namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品属性配置 (table productAttributeMapping): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductAttributeMapping : Entity
    {
    }
}
