namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of the hang-order (pending order) table; a hang order's payment info is stored as
    /// its JSON, from which the paid amount is read back.
    /// </summary>
    public class SyncHangOrder : Entity
    {
        public decimal payAmount { get; set; }
    }
}
