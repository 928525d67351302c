namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of the productCommonAttribute table. ProductRepository.RefreshCache compares a synced entity's
    /// name with this type's name to know which product cache to drop.
    /// </summary>
    public class SyncProductCommonAttribute : Entity
    {
    }
}
