namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品特征设置的名称 (table attributeCustom): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncAttributeCustom : Entity
    {
    }
}
