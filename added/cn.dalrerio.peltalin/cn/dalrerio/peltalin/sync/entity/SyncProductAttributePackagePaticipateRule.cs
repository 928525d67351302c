namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 口味组参与促销设置 (table productAttributePackagePaticipateRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductAttributePackagePaticipateRule : Entity
    {
    }
}
