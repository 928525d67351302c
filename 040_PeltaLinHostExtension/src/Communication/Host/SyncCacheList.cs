/*
 * An action item list paired with a public reader-writer lock; nothing here makes access to the
 * list take the lock.
 */
using PeltaLin.HostExtension.Communication.Common;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.HostExtension.Communication.Host
{
    public class SyncCacheList
    {
        public ReaderWriterLockSlim LockSlim = new ReaderWriterLockSlim();
        public List<ActionItem> ActionItemList = new List<ActionItem>();
    }
}
