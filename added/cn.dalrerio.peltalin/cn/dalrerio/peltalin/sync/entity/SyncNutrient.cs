namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 门店的营养物质 (table nutrient): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncNutrient : Entity
    {
    }
}
