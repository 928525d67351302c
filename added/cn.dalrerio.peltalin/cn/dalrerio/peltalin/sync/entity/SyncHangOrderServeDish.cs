namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 挂单上菜 (table hangOrderServeDish): a self-service order item set to serve later or
    /// serve now; its fields are the server's names (those of PeltaLin.Domain.Objects.HangOrderServeDish),
    /// a field the row does not carry stays null.
    /// </summary>
    public class SyncHangOrderServeDish : Entity
    {
        public long? id { get; set; }
        public long? userId { get; set; }
        public long? cartItemId { get; set; }
        public string orderNo { get; set; }
        public long? orderItemId { get; set; }
        public long? productUid { get; set; }
        public long? hangOrderUId { get; set; }
        public long? hangOrderItemUid { get; set; }
        public decimal quantity { get; set; }
        public bool? isLater { get; set; }
        public long? orderBatchUid { get; set; }
    }
}
