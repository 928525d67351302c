/*
 * Keeps one HostClient per tag and platform in a static table, plus per-tag registrations
 * (address, expiry, initializer types) that clients copy when they are created. RemoteInvoke finds
 * or creates the client under hostLock but starts the host and makes the call outside the lock, so
 * a slow start does not block other tags. While any tag is in the table, a 30-second timer
 * releases clients whose CheckExpired is true and drops tags left empty; CheckTimer starts or
 * stops that timer. A tag whose expiry is 0 gets a throwaway client for each call, and that client
 * never enters the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core.Hosting
{
    public static class HostManager
    {
        private static readonly object hostLock = new object();
        /// <summary>
        /// Maps a tag to a fixed-size array indexed by the numeric HostPlatform value; empty slots
        /// are null.
        /// </summary>
        private static Dictionary<string, HostClient[]> dicHost = new Dictionary<string, HostClient[]>();
        private static Dictionary<string, HostDefined> dicHostDefined = new Dictionary<string, HostDefined>();

        private const int CT_PlatformCount = 5; // one slot per HostPlatform value (OnlyPOS = 3, Android = 4 added)
        /// <summary>
        /// Sweep period in milliseconds, used as both due time and interval.
        /// </summary>
        private const int CT_Interval = 30 * 1000;
        private static Timer timer = null;

        /// <summary>
        /// Decides under the lock and acts outside it. Flag 1 means a timer was just created and
        /// must be started; flag 2 means the table is empty and the old timer must be disposed. A
        /// timer built with only a callback does not fire until Change sets its schedule.
        /// </summary>
        private static void CheckTimer()
        {
            int flag = 0;
            Timer t = null;
            lock (hostLock)
            {
                if (dicHost.Count > 0)
                {
                    if (timer == null)
                    {
                        timer = t = new Timer(OnCheckHostExpired);
                        flag = 1;
                    }
                }
                else if (timer != null)
                {
                    t = timer;
                    timer = null;
                    flag = 2;
                }
            }

            if (flag == 1)
                t.Change(CT_Interval, CT_Interval);
            else if (flag == 2)
                SmUtils.ReleaseObject(t);
        }

        /// <summary>
        /// Runs on the timer. Expired clients are taken out of their slots under the lock and
        /// released after it, so a slow dispose does not hold up other callers. A tag with no live
        /// client left is removed. CheckTimer runs only when something was released, and it stops
        /// the timer once the table is empty.
        /// </summary>
        private static void OnCheckHostExpired(object state)
        {
            List<HostClient> list = null;
            List<string> removeKeys = null;
            lock (hostLock)
            {
                foreach (var kv in dicHost)
                {
                    int len = kv.Value.Length;
                    bool has = false;
                    for (int i = 0; i < len; i++)
                    {
                        HostClient c = kv.Value[i];
                        if (c != null)
                        {
                            if (c.CheckExpired())
                            {
                                if (list == null)
                                    list = new List<HostClient>();
                                list.Add(c);
                                kv.Value[i] = null;
                            }
                            else
                                has = true;
                        }
                    }

                    if(!has)
                    {
                        if (removeKeys == null)
                            removeKeys = new List<string>();
                        removeKeys.Add(kv.Key);
                    }
                }

                if (removeKeys != null)
                {
                    foreach (string s in removeKeys)
                        dicHost.Remove(s);
                }
            }
            if (list != null)
            {
                foreach (HostClient c in list)
                {
                    LogUtils.LogInfo("ClientHost（名称：{0}，超时时间：{1}）由于超时，即将被释放。", c.Name, c.HostExpired);
                    SmUtils.ReleaseObject(c);
                }
                CheckTimer();
            }
        }

        /// <summary>
        /// True when at least one slot is non-null.
        /// </summary>
        private static bool HasElement(HostClient[] list)
        {
            bool rval = false;
            for (int i = 0 ; i< list.Length;i++)
                if (list[i] != null)
                {
                    rval = true;
                    break;
                }
            return rval;
        }

        /// <summary>
        /// Get-or-create, so registrations for a tag can arrive in any order.
        /// </summary>
        private static HostDefined CheckHostDefined(string tag)
        {
            HostDefined d;
            lock (hostLock)
            {
                if(!dicHostDefined.TryGetValue(tag, out d))
                    dicHostDefined[tag] = d = new HostDefined();
            }
            return d;
        }

        /// <summary>
        /// Sets the milliseconds of idleness before release. -1 disables expiry because
        /// CheckExpired requires a non-negative value, 0 makes RemoteInvoke use a new host per
        /// call, and values below -1 are rejected. Only clients created afterwards see the change.
        /// </summary>
        public static void RegisterHostExpired(string tag, long hostExpired)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");
            if (hostExpired < -1)
                throw new ArgumentOutOfRangeException("hostExpired");
            CheckHostDefined(tag).HostExpired = hostExpired;
        }

        /// <summary>
        /// A null address sends the tag back to starting its own host process.
        /// </summary>
        public static void RegisterHostAddress(string tag, string hostAddress)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");
            CheckHostDefined(tag).Address = hostAddress;
        }

        /// <summary>
        /// AddInitType ignores duplicates. A null type fails the interface check and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void RegisterInitializer(string tag, Type initializerType)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");
            if (!typeof(IHostInitializer).IsAssignableFrom(initializerType) &&
                !typeof(IHostDisposer).IsAssignableFrom(initializerType))
                throw new ArgumentOutOfRangeException("initializerType", "指令类型必须实现IHostInitializer或IHostDisposer接口。");
            CheckHostDefined(tag).AddInitType(initializerType);
        }

        /// <summary>
        /// Only commandType is validated. The tag may be unregistered, in which case hostDefined
        /// stays null and defaults apply.
        /// </summary>
        public static string RemoteInvoke(string tag, bool isInMainThread, Type commandType, string method, string argument,
            HostPlatform platform = HostPlatform.AnyCPU, bool enableDebug = false)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");
            if (!typeof(IHostCommand).IsAssignableFrom(commandType))
                throw new ArgumentOutOfRangeException("commandType", "指令类型必须实现IHostCommand接口。");

            HostClient c;
            bool needCreate = false, needDispose = false;
            int p = (int)platform;
            lock (hostLock)
            {
                HostDefined hostDefined;
                // Expiry 0: the client stays outside the table and is initialized and disposed
                // within this call.
                if (dicHostDefined.TryGetValue(tag, out hostDefined) && hostDefined.HostExpired == 0)
                {
                    c = new HostClient(tag, platform, hostDefined, enableDebug);
                    needDispose = true;
                }
                else
                {
                    HostClient[] list;
                    if (!dicHost.TryGetValue(tag, out list))
                        dicHost[tag] = list = new HostClient[CT_PlatformCount];

                    c = list[p];
                    // A disposed client in the slot is replaced rather than reused.
                    if (c != null && c.IsDisposed)
                    {
                        c = null;
                        list[p] = null;
                    }
                    if (c == null)
                    {
                        list[p] = c = new HostClient(tag, platform, hostDefined, enableDebug);
                        needCreate = true;
                    }
                    // Touched under the lock, so the sweep, which takes the same lock, does not
                    // expire a client that was just picked.
                    c.RefreshLastAccess();
                }
            }
            try
            {
                // Only new clients are initialized here, so a start failure can be cleaned up.
                // Existing clients call CheckInit inside their own RemoteInvoke.
                if (needCreate || needDispose)
                {
                    try
                    {
                        c.CheckInit();
                    }
                    catch
                    {
                        // The slot is cleared only if it still holds this client, since another
                        // thread may already have replaced it. The tag is removed once its array
                        // is empty.
                        lock (hostLock)
                        {
                            HostClient[] list;
                            if (dicHost.TryGetValue(tag, out list))
                            {
                                if (list[p] == c)
                                {
                                    list[p] = null;
                                    if (!HasElement(list))
                                        dicHost.Remove(tag);
                                }
                            }
                        }
                        throw;
                    }
                    // A stored client now exists, so the sweep timer must be running.
                    if (!needDispose)
                        CheckTimer();
                }
                return c.RemoteInvoke(isInMainThread, commandType, method, argument);
            }
            finally
            {
                // Per-call clients are released even when the call throws.
                if (needDispose)
                    SmUtils.ReleaseObject(c);
            }
        }

        /// <summary>
        /// Removes and releases the client for one platform of a tag, so the next RemoteInvoke
        /// starts a fresh host.
        /// </summary>
        public static void ResetClient(string tag, HostPlatform platform)
        {
            HostClient c;
            lock (hostLock)
            {
                HostClient[] list;
                if(dicHost.TryGetValue(tag, out list))
                {
                    c = list[(int)platform];
                    list[(int)platform] = null;
                    if (!HasElement(list))
                        dicHost.Remove(tag);
                }
                else
                    c = null;
            }
            SmUtils.ReleaseObject(c);
        }
    }

    /// <summary>
    /// Per-tag registration data, read by the HostClient constructor.
    /// </summary>
    internal class HostDefined
    {
        #region static fileds and methods

        /// <summary>
        /// Default idle time in milliseconds: 300 * 1000 = 300000, which is five minutes.
        /// </summary>
        internal const long CT_Expired = 300 * 1000;

        #endregion static fileds and methods

        #region private fields

        private string address;
        private List<Type> initTypeList = new List<Type>();
        private Type[] initTypes;
        private long hostExpired = CT_Expired;

        #endregion private fields

        #region internal properties

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public long HostExpired
        {
            get { return hostExpired; }
            set { hostExpired = value; }
        }

        /// <summary>
        /// Returns a cached array snapshot, built under the lock on the first read after a change.
        /// It returns null while nothing is registered.
        /// </summary>
        public Type[] InitTypes
        {
            get
            {
                var l = initTypes;
                if (l == null && initTypeList.Count > 0)
                {
                    lock (initTypeList)
                    {
                        l = initTypes;
                        if (l == null && initTypeList.Count > 0)
                            initTypes = l = initTypeList.ToArray();
                    }
                }
                return l;
            }
        }

        /// <summary>
        /// Types are compared by reference. Adding a new type clears the snapshot so the next read
        /// rebuilds it.
        /// </summary>
        public void AddInitType(Type type)
        {
            lock (initTypeList)
            {
                bool isFind = false;
                foreach (Type t in initTypeList)
                {
                    if (t == type)
                    {
                        isFind = true;
                        break;
                    }
                }
                if (!isFind)
                {
                    initTypeList.Add(type);
                    initTypes = null;
                }
            }
        }
        #endregion internal properties
    }
}
