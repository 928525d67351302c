/*
 * Keeps a process-wide, reference-counted registry that hands every caller asking with an equal
 * key the same LockObj while anyone still holds it. Each getLockObj must be matched by one
 * exitLockObj, and both work under one static monitor.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.DataServices
{
    /// <summary>
    /// 快结业务锁
    /// </summary>
    public class BusiLocker
    {
        private static BusiLocker instance;
        /// <summary>
        /// Looked up with the key's own Equals and GetHashCode; an entry stays only while its
        /// UsingTimes is above zero.
        /// </summary>
        static Dictionary<object, LockObj> lockKeys = new Dictionary<object, LockObj>();

        static readonly object asyncState = new object();

        static BusiLocker()
        {
            instance = new BusiLocker();
        }

        private BusiLocker() { }

        public static BusiLocker Instance
        {
            get
            {
                return instance;
            }
        }

        public LockObj getLockObj(object key)
        {
            lock (asyncState)
            {
                LockObj lockKey;
                var exists = lockKeys.TryGetValue(key, out lockKey);
                if (!exists)
                {
                    lockKey = new LockObj();
                    lockKey.Key = key;
                    lockKeys[key] = lockKey;
                }
                lockKey.UsingTimes++;
                return lockKey;
            }
        }

        public void exitLockObj(LockObj lockKey)
        {
            lock (asyncState)
            {
                lockKey.UsingTimes--;
                // Once the count drops to zero the entry is dropped, so a later getLockObj for
                // that key builds a fresh LockObj.
                if (lockKey.UsingTimes <= 0)
                {
                    lockKeys.Remove(lockKey.Key);
                }
            }
        }
    }

    public class LockObj
    {
        public object Key { get; set; }
        public int UsingTimes { get; set; }
    }
}
