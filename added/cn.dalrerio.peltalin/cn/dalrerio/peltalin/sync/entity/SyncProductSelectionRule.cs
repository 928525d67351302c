namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品范围选择 (table productSelectionRule): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductSelectionRule : Entity
    {
    }
}
