using System;

namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// A system notification pushed through sync; content is its text.
    /// </summary>
    [Serializable]
    public class SyncSystemNotification
    {
        public string content { get; set; }
    }
}
