namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 门店口味相关配置 (table userProductAttributeConfig): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncUserProductAttributeConfig : Entity
    {
    }
}
