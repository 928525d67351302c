namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品的营养成分 (table productNutrient): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductNutrient : Entity
    {
    }
}
