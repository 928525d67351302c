using System.Threading;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Guards the promotion data the calculations read: any number of calculations hold the read
    /// lock at once. The lock may be taken again by the thread that holds it.
    /// </summary>
    public static class PromotionCache
    {
        private static readonly ReaderWriterLockSlim cacheLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public static void EnterReadLock()
        {
            cacheLock.EnterReadLock();
        }

        public static void ExitReadLock()
        {
            cacheLock.ExitReadLock();
        }
    }
}
