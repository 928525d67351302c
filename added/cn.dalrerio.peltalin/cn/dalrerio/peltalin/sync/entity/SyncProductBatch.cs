namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品批次 (table productBatch): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductBatch : Entity
    {
        // Fields the till's sync filters read (SyncProductBatchFilter).
        public long uid { get; set; }
        public long productUid { get; set; }
        public int enabled { get; set; }
        public decimal? currentStock { get; set; }
        public System.DateTime? productionDate { get; set; }
    }
}
