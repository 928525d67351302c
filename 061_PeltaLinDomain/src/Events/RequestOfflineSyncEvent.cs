/*
 * Requests an offline sync and reports its outcome in a nullable flag, which is null until the
 * handler sets it.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestOfflineSyncEvent : BaseEvent<RequestOfflineSyncArgs> { }

    public class RequestOfflineSyncArgs : BaseWindowOwner
    {
        /// <summary>
        /// 离线同步是否成功，相当于DialogResult
        /// </summary>
        public bool? OfflineSyncSuccess { get; set; }
    }
}
