namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of a device's connection beat: version is the time stamp (ms) the main device
    /// last reported itself alive; the host logs the beat when it is fresh.
    /// </summary>
    public class SyncDeviceConnection : Entity
    {
        public long version { get; set; }
    }
}
