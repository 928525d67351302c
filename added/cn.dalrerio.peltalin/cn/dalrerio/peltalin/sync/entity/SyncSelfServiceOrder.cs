namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 排队自主订单 (table selfServiceOrder): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSelfServiceOrder : Entity
    {
        // Fields the till's sync filters read (SyncSelfServiceOrderCheckFilter: the order's table).
        public string restaurantAreaName { get; set; }
        public string restaurantTableName { get; set; }
    }
}
