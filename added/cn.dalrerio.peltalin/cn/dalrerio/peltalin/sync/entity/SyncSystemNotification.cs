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

        // Fields the till's notification subscribers read (the cross-store kitchen notice's title,
        // the delivery-downgrade notice's uid and type number).
        public string title { get; set; }

        public long uid { get; set; }

        public int typeNumber { get; set; }
    }
}
