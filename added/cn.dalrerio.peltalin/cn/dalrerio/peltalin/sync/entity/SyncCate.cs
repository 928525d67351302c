namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of the category table. ProductRepository.RefreshCache compares a synced entity's
    /// name with this type's name to know which product cache to drop.
    /// </summary>
    public class SyncCate : Entity
    {
        /// <summary>The product the settings are of (CateSyncFilter reads it with the best-before settings).</summary>
        public long? productUid { get; set; }

        /// <summary>1: the product's best-before (赏味期) is tracked.</summary>
        public int enableBestBefore { get; set; }

        /// <summary>The best-before settings, JSON of BestBeforeSetting items.</summary>
        public string bestBeforeSetting { get; set; }
    }
}
