namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 套餐关联桌台 (table promotionComboShowTable): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPromotionComboShowTable : Entity
    {
    }
}
