namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 充值赠送多种组合 (table chargeRuleGiftItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncChargeRuleGiftItem : Entity
    {
    }
}
