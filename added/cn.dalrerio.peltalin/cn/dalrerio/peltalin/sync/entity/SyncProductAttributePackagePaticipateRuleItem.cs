namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 口味组参与促销设置详情 (table productAttributePackagePaticipateRuleItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductAttributePackagePaticipateRuleItem : Entity
    {
    }
}
