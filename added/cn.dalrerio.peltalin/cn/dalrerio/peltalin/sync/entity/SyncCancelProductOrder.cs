namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of the cancelProductOrder table: its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCancelProductOrder : Entity
    {
        // Fields the till's sync filters read (SyncCancelProductOrderFilter).
        public string orderNo { get; set; }
    }
}
