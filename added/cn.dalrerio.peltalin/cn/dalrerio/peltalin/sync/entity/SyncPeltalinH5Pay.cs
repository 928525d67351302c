namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 付款码单据 (table peltalinH5Pay): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPeltalinH5Pay : Entity
    {
        // Fields the till's sync filters read (PeltalinH5PaySyncFilter).
        public string sn { get; set; }
        public string comment { get; set; }
    }
}
