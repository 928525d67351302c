namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of the queuePreOrderBindTable table: its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncQueuePreOrderBindTable : Entity
    {
        // Fields the till's sync filters read (SyncQueuePreOrderBindTableFilter).
        public string orderNo { get; set; }
        public string customerAddress { get; set; }
        public string restaurantTableName { get; set; }
        public string restaurantAreaName { get; set; }
    }
}
