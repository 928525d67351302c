/*
 * Keeps, per tag, up to three cached HostClient instances indexed by platform, plus a HostDefined
 * record holding the tag's address, expiry and initializer types. RemoteInvoke finds or creates
 * the client under hostLock, runs any needed initialization outside the lock, then forwards the
 * call. A tag whose expiry is 0 instead gets a throwaway client that is released after the call. A
 * timer exists only while dicHost is non-empty; every 30 seconds it releases expired clients and
 * drops tags left with no live client. HostConst holds command codes and field-name strings.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PeltaLin.Comm.Hosting {
    /// <summary>
    /// 主机管理相关常量和变量
    /// </summary>
    public static class HostConst {

        /// <summary>
        /// 命令：检查调用程序集
        /// </summary>
        public static readonly int CMD_CheckAssembly = 1;
        /// <summary>
        /// 命令：检查调用类型
        /// </summary>
        public static readonly int CMD_CheckType = 2;
        /// <summary>
        /// 命令：执行类型的初始化工作
        /// </summary>
        public static readonly int CMD_Init = 3;
        /// <summary>
        /// 命令：调用由IHostCommand接口声明的方法
        /// </summary>
        public static readonly int CMD_ExecCommand = 100;

        /// <summary>
        /// 程序集相对路径的字段名
        /// </summary>
        public static readonly string FD_Assm_FullName = "AssemblyName";

        /// <summary>
        /// 类型程序集的ID的字段名
        /// </summary>
        public static readonly string FD_Type_AssemblyId = "AssemblyId";
        /// <summary>
        /// 类型全名的字段名
        /// </summary>
        public static readonly string FD_Type_FullName = "TypeName";

        /// <summary>
        /// 初始化的类型ID的字段名
        /// </summary>
        public static readonly string FD_Init_TypeId = "TypeId";

        /// <summary>
        /// 调用命令的由主线程处理是否的字段名
        /// </summary>
        public static readonly string FD_Exec_IsMainThread = "IsMainThread";
        /// <summary>
        /// 调用命令的类型ID的字段名
        /// </summary>
        public static readonly string FD_Exec_TypeId = "TypeId";
        /// <summary>
        /// 调用命令的方法的字段名
        /// </summary>
        public static readonly string FD_Exec_Command = "Method";
        /// <summary>
        /// 调用命令的参数的字段名
        /// </summary>
        public static readonly string FD_Exec_Argument = "Argument";

        /// <summary>
        /// 是否调用成功的字段名
        /// </summary>
        public static readonly string FD_Res_Success = "IsSuccess";
        /// <summary>
        /// 执行结果的字段名
        /// </summary>
        public static readonly string FD_Res_Result = "Result";
        /// <summary>
        /// 提示信息的字段名
        /// </summary>
        public static readonly string FD_Res_Message = "Msg";
    }

    /// <summary>
    /// 主机管理类，用于主机的管理，包括主机定义和自动释放等功能
    /// </summary>
    public static class HostManager {
        /// <summary>
        /// Slots per tag in dicHost; (int)platform indexes this array, so each HostPlatform value
        /// passed in must be 0, 1 or 2.
        /// </summary>
        private const int CT_PlatformCount = 3;

        // 检查过期的间隔时间
        private const int CT_Interval = 30000;

        /// <summary>
        /// Guards dicHost, dicHostDefined and the timer field; every read or write of them in this
        /// class happens inside it.
        /// </summary>
        private static readonly object hostLock = new object();
        // 主机客户端管理器
        private static Dictionary<string, HostClient[]> dicHost = new Dictionary<string, HostClient[]>();
        // 主机客户端定义管理器
        private static Dictionary<string, HostDefined> dicHostDefined = new Dictionary<string, HostDefined>();
        // 检查过期的Timer
        private static System.Threading.Timer timer;

        /// <summary>
        /// Adds ".dll" when neither ".dll" nor ".exe" ends it and resolves the path through SysUtils. Throws if no file
        /// exists there.
        /// </summary>
        internal static string GetAssmblyFullPath(string assemblyPath) {
            // Example: "Plugins\Foo" becomes "Plugins\Foo.dll", while "Tool.EXE" is kept because
            // the check ignores case.
            if (!assemblyPath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && !assemblyPath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) {
                assemblyPath += ".dll";
            }
            string fullPath = SysUtils.GetPath(assemblyPath);

            // A missing file is reported as ArgumentOutOfRangeException naming the path as given,
            // after the extension was added.
            if (!File.Exists(fullPath)) {
                throw new ArgumentOutOfRangeException("assemblyPath", string.Format("程序集路径“{0}”错误！", assemblyPath));
            }
            return fullPath;
        }

        /// <summary>
        /// Returns the loaded assembly's file location directly, without the extension or existence
        /// check of the string overload.
        /// </summary>
        internal static string GetAssmblyFullPath(Type type) {
            return type.Assembly.Location;
        }

        /// <summary>
        /// Starts the expiry timer when the first tag is cached and releases it once dicHost is
        /// empty. The decision and the swap of the timer field happen under hostLock. The Change or
        /// release call then runs on the local copy, with type recording which one is due (0 means
        /// nothing to do).
        /// </summary>
        private static void CheckTimer() {
            int type = 0;
            System.Threading.Timer ptimer = null;

            lock (hostLock) {
                if (dicHost.Count > 0) {
                    if (timer == null) {
                        // The single-argument Timer constructor leaves it unarmed, so it does not
                        // fire until Change below gives it a 30-second due time and period.
                        timer = ptimer = new System.Threading.Timer(OnCheckHostExpired);
                        type = 1;
                    }
                }
                else {
                    if (timer != null) {
                        ptimer = timer;
                        timer = null;
                        type = 2;
                    }
                }
            }

            if (type == 1) {
                ptimer.Change(CT_Interval, CT_Interval);
            }
            else if (type == 2) {
                SmUtils.ReleaseObject(ptimer);
            }
        }

        /// <summary>
        /// Timer callback. Under hostLock it nulls each expired client's slot and collects the
        /// client, and it marks a tag for removal when none of its slots holds an unexpired client.
        /// Logging and releasing the expired clients happen after the lock is left. CheckTimer runs
        /// only when at least one client expired.
        /// </summary>
        private static void OnCheckHostExpired(object state) {
            List<HostClient> expiredList = null;
            List<string> cleanupClientList = null;
            lock (hostLock) {
                foreach (KeyValuePair<string, HostClient[]> kh in dicHost) {
                    int hostLength = kh.Value.Length;
                    bool dirty = false;
                    for (int i = 0; i < hostLength; i++) {
                        HostClient client = kh.Value[i];
                        if (client != null) {
                            if (client.CheckExpired()) {
                                if (expiredList == null) {
                                    expiredList = new List<HostClient>();
                                }
                                expiredList.Add(client);
                                kh.Value[i] = null;
                            }
                            else {
                                // dirty here means the tag still holds a live, unexpired client,
                                // so its array must stay.
                                dirty = true;
                            }
                        }
                    }
                    if (!dirty) {
                        // 移除一个元素都没有的数组
                        if (cleanupClientList == null) {
                            cleanupClientList = new List<string>();
                        }
                        cleanupClientList.Add(kh.Key);
                    }
                }

                // 移除一个元素都没有的数组
                if (cleanupClientList != null) {
                    // Removal is deferred to this second loop because a Dictionary cannot be
                    // changed while it is being enumerated above.
                    foreach (string ch in cleanupClientList) {
                        dicHost.Remove(ch);
                    }
                }
            }

            if (expiredList != null) {
                foreach (var client in expiredList) {
                    LogUtils.LogInfo("ClientHost（名称：{0}，超时时间：{1}）由于超时，即将被释放。", client.Name, client.HostExpired);
                    SmUtils.ReleaseObject(client);
                }

                // 检查Timer的状态
                CheckTimer();
            }
        }

        // 检查是否还有有效的元素
        private static bool HasElement(HostClient[] list) {
            // True as soon as any slot is non-null; an all-null array means the tag can be dropped
            // from dicHost.
            bool hasElement = false;
            for (int i = 0; i < list.Length; i++) {
                if (list[i] != null) {
                    hasElement = true;
                    break;
                }
            }
            return hasElement;
        }

        /// <summary>
        /// Returns the tag's HostDefined, creating a default one on first use (5-minute expiry, no
        /// address, no initializers). Later Register calls for the same tag therefore all add to
        /// one shared record.
        /// </summary>
        private static HostDefined CheckHostDefined(string tag) {
            HostDefined definedHost;
            lock (hostLock) {
                if (!dicHostDefined.TryGetValue(tag, out definedHost)) {
                    dicHostDefined[tag] = definedHost = new HostDefined();
                }
            }
            return definedHost;
        }

        /// <summary>
        /// 注册主机过期时间
        /// </summary>
        /// <param name="tag">指令分类标签</param>
        /// <param name="hostExpired">主机过期时间，当指定为0时，每次调用都创建临时主机并在调用后释放。单位：毫秒</param>
        public static void RegisterHostExpired(string tag, long hostExpired) {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }
            // -1 is accepted along with 0 and any positive value; anything below -1 is rejected.
            if (hostExpired < (-1)) {
                throw new ArgumentOutOfRangeException("hostExpired");
            }

            // 保存主机过期时间
            CheckHostDefined(tag).HostExpired = hostExpired;
        }

        /// <summary>
        /// 注册主机地址
        /// </summary>
        /// <param name="tag">指令分类标签</param>
        /// <param name="hostAddress">主机地址。
        /// 非64位客户端的默认值为“\\.\pipe\%tag%%platform#%_%id#%”，
        /// 而64位客户端默认值为“\\.\pipe\%tag%64_%id#%”，
        /// 其中，%tag%用于代替指令分类标签，%platform#%用于代替系统平台，
        /// 如x86、x64或Any CPU，%id#%用于生成一个唯一标识的Guid。</param>
        public static void RegisterHostAddress(string tag, string hostAddress) {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }

            // The address is stored exactly as given, null included.
            CheckHostDefined(tag).Address = hostAddress;
        }

        /// <summary>
        /// 注册初始化执行程序
        /// </summary>
        /// <param name="tag">指令分类标签</param>
        /// <param name="initializerType">初始化类型</param>
        public static void RegisterInitializer(string tag, Type initializerType) {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }
            // The type must implement at least one of the two interfaces; a null initializerType
            // also fails this check, since IsAssignableFrom returns false for null.
            if (!typeof(IHostInitializer).IsAssignableFrom(initializerType) && !typeof(IHostDisposer).IsAssignableFrom(initializerType)) {
                throw new ArgumentOutOfRangeException("initializerType", "指令类型必须实现IHostInitializer或IHostDisposer接口。");
            }

            // The type's assembly location goes through AddInitType, which applies the .dll and
            // file-exists rules of the string overload once more.
            CheckHostDefined(tag).AddInitType(GetAssmblyFullPath(initializerType), initializerType.FullName);
        }

        /// <summary>
        /// 注册初始化执行程序
        /// </summary>
        /// <param name="tag">指令分类标签</param>
        /// <param name="assemblyPath">程序集路径，可以使用命令的通用参数</param>
        /// <param name="typeFullName">类型全名，可以使用通用参数</param>
        public static void RegisterInitializer(string tag, string assemblyPath, string typeFullName) {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }

            // Unlike the Type overload, no interface check is made here; only the path is resolved
            // and checked, inside AddInitType.
            CheckHostDefined(tag).AddInitType(assemblyPath, typeFullName);
        }

        /// <summary>
        /// 通过宿主执行调用
        /// </summary>
        /// <param name="tag">指令分类标签</param>
        /// <param name="isInMainThread">是否在主线程中执行调用</param>
        /// <param name="commandType">实现IHostCommand接口的类型</param>
        /// <param name="method">方法</param>
        /// <param name="argument">参数</param>
        /// <param name="platform">指定平台</param>
        /// <param name="enableDebug">是否启用命令调试</param>
        /// <returns>执行结果</returns>
        public static string RemoteInvoke(string tag, bool isInMainThread, Type commandType, string method, string argument, HostPlatform platform = HostPlatform.AnyCPU, bool enableDebug = false) {
            // Resolves the command type to its assembly file and full name, then delegates to the
            // string overload.
            return RemoteInvoke(tag, isInMainThread, GetAssmblyFullPath(commandType), commandType.FullName, method, argument, platform, enableDebug);
        }

        /// <summary>
        /// 通过宿主执行调用
        /// </summary>
        /// <param name="tag">指令分类标签</param>
        /// <param name="isInMainThread">是否在主线程中执行调用</param>
        /// <param name="assemblyPath">程序集相对于程序根目录的路径</param>
        /// <param name="typeFullName">类型全名</param>
        /// <param name="method">方法</param>
        /// <param name="argument">参数</param>
        /// <param name="platform">指定平台</param>
        /// <param name="enableDebug">是否启用命令调试</param>
        /// <returns>执行结果</returns>
        public static string RemoteInvoke(string tag, bool isInMainThread, string assemblyPath, string typeFullName, string method, string argument, HostPlatform platform = HostPlatform.AnyCPU, bool enableDebug = false) {
            if (tag == null) {
                throw new ArgumentNullException("tag");
            }

            HostClient host;

            // 客户端是否需要重新初始化
            bool isNewInit = false;

            // 临时创建一个client（不会保存到字典中，是为了防止Timer超时后dispose）
            bool isTempHost = false;

            // Slot index into the tag's client array; see CT_PlatformCount.
            int platformIndex = (int)platform;

            lock (hostLock) {
                HostDefined defined;
                // Only an explicit expiry of 0 selects the temporary path. An unregistered tag
                // leaves defined null and takes the cached path, passing that null to HostClient.
                if (dicHostDefined.TryGetValue(tag, out defined) && defined.HostExpired == 0) {
                    // 达到0秒超时时间，创建一个临时的client
                    host = new HostClient(tag, platform, defined, enableDebug);
                    isTempHost = true;
                }
                else {
                    HostClient[] list;
                    if (!dicHost.TryGetValue(tag, out list)) {
                        dicHost[tag] = list = new HostClient[CT_PlatformCount];
                    }

                    host = list[platformIndex];
                    // A cached client that has been disposed is discarded, so a new one is created
                    // and initialized in its slot.
                    if (host != null && host.IsDisposed) {
                        host = list[platformIndex] = null;
                    }
                    if (host == null) {
                        list[platformIndex] = host = new HostClient(tag, platform, defined, enableDebug);
                        isNewInit = true;
                    }

                    // Done for reused and new clients alike, while still inside hostLock.
                    host.RefreshLastAccess();
                }
            }

            try {
                // Initialization runs after hostLock is released, so other callers can take the
                // lock while this host starts.
                if (isNewInit || isTempHost) {
                    // 执行初始化工作
                    try {
                        host.CheckInit();
                    }
                    catch {
                        // 初始化失败，从客户端列表中删除
                        lock (hostLock) {
                            HostClient[] list;
                            if (dicHost.TryGetValue(tag, out list)) {
                                // The slot is cleared only if it still holds this host, since
                                // another caller such as ResetClient may have changed it while the
                                // lock was released.
                                if (list[platformIndex] == host) {
                                    list[platformIndex] = null;
                                    if (!HasElement(list)) {
                                        // 元素都是null的数组，可以移除
                                        dicHost.Remove(tag);
                                    }
                                }
                            }
                        }
                        // The initialization exception is rethrown unchanged; a temporary host is
                        // still released by the finally block.
                        throw;
                    }

                    // Only stored clients need the expiry timer; a temporary one is released in
                    // finally.
                    if (!isTempHost) {
                        // 检查Timer
                        CheckTimer();
                    }
                }

                // assemblyPath is passed on as received; this overload neither resolves nor checks
                // it.
                return host.RemoteInvoke(isInMainThread, assemblyPath, typeFullName, method, argument);
            }
            finally {
                if (isTempHost) {
                    SmUtils.ReleaseObject(host);
                }
            }
        }

        /// <summary>
        /// 重置一个宿主，下次使用时会重新初始化宿主
        /// </summary>
        /// <param name="tag">指令分类标签</param>
        /// <param name="platform">指定平台</param>
        public static void ResetClient(string tag, HostPlatform platform) {
            // Takes the client out of its slot under hostLock and releases it afterwards. The next
            // RemoteInvoke for this tag and platform then creates and initializes a new one. An
            // unknown tag leaves host null, and that null is passed to ReleaseObject as is.
            HostClient host;

            lock (hostLock) {
                HostClient[] list;
                if (dicHost.TryGetValue(tag, out list)) {
                    host = list[(int)platform];
                    list[(int)platform] = null;

                    // 检查清市变量
                    if (!HasElement(list)) {
                        // 元素都是null的数组，可以移除
                        dicHost.Remove(tag);
                    }
                }
                else {
                    host = null;
                }
            }

            SmUtils.ReleaseObject(host);
        }
    }

    /// <summary>
    /// 主机定义管理器
    /// </summary>
    class HostDefined {
        /// <summary>
        /// 默认过期时长（5分钟）
        /// </summary>
        internal const long CT_Expired = 300000;

        private string address;

        /// <summary>
        /// Registration-order list, guarded by locking the list itself. initTypes is an array
        /// snapshot of it and is set to null whenever an entry is added.
        /// </summary>
        private List<Tuple<string,string>> initTypeList = new List<Tuple<string,string>>();
        private Tuple<string,string>[] initTypes;

        /// <summary>
        /// 主机过期时间
        /// </summary>
        private long hostExpired = CT_Expired;

        /// <summary>
        /// 获取或设置主机地址
        /// </summary>
        public string Address {
            get {
                return this.address;
            }
            set {
                this.address = value;
            }
        }

        /// <summary>
        /// 获取或设置主机过期时间
        /// </summary>
        public long HostExpired {
            get {
                return this.hostExpired;
            }
            set {
                this.hostExpired = value;
            }
        }

        /// <summary>
        /// 获取初始化类型
        /// </summary>
        public Tuple<string, string>[] InitTypes {
            // Builds the snapshot lazily with a double check under the list lock, so readers share
            // one array until the next AddInitType. Returns null when nothing is registered.
            get {
                Tuple<string, string>[] value = this.initTypes;
                if (value == null && this.initTypeList.Count > 0) {
                    lock (this.initTypeList) {
                        value = this.initTypes;
                        if (value == null && this.initTypeList.Count > 0) {
                            this.initTypes = value = this.initTypeList.ToArray();
                        }
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// 添加命令
        /// </summary>
        /// <param name="assemblyPath">类全名的程序集路径</param>
        /// <param name="typeFullName">类的全名</param>
        public void AddInitType(string assemblyPath, string typeFullName) {
            // 获取完整的程序集路径
            assemblyPath = HostManager.GetAssmblyFullPath(assemblyPath);

            // Duplicates are ignored. An entry matches when SysUtils.EqualString accepts the
            // resolved path and the type name is equal under ordinal ==.
            lock (this.initTypeList) {
                bool has = false;
                foreach(Tuple<string,string> item in this.initTypeList) {
                    if (SysUtils.EqualString(item.Item1, assemblyPath) && item.Item2 == typeFullName) {
                        has = true;
                        break;
                    }
                }
                if (!has) {
                    this.initTypeList.Add(new Tuple<string,string> (assemblyPath, typeFullName));
                    // Clearing the snapshot makes the next InitTypes read rebuild it with the new
                    // entry.
                    this.initTypes = null;
                }
            }
        }
    }
}
