/*
 * Runs command calls in a separate host process over an Sm channel. CheckInit lazily builds the
 * connection under processLock. It either attaches to a configured address where a peer already
 * listens, or starts the platform-specific host executable, waits for it to answer, connects and
 * runs the configured init types. RemoteInvoke calls CheckInit before each command, then resolves
 * remote assembly and type ids, which are cached per connection. executingCounter and lastAccess
 * let CheckExpired report an idle, self-started host. ReleaseHandle drops the connection, clears
 * the id caches and schedules the process to be killed after a delay. Dispose sets a flag so later
 * CheckInit calls throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace PeltaLin.Comm.Hosting
{
    public class HostClient : IDisposable
    {
        #region 成员变量定义

        //客户端程序名
        private const string HostClientName = "PeltaLin.ClientHost.exe";
        /// <summary>
        /// GetHostPath picks one of these two names for X86 and X64. Any other platform value falls
        /// back to HostClientName.
        /// </summary>
        private const string HostClientNameX86 = "PeltaLin.ClientHost_x86.exe";
        private const string HostClientNameX64 = "PeltaLin.ClientHost_x64.exe";
        //启动超时时间（5秒）
        private const int ProcessStartWaitTicks = 5000;

        //名称标记（默认主机为系统缺省名，每个程序域可能有自己的独立宿主）
        private string tag;
        //主机平台（X86、X64）
        private HostPlatform platform;
        //进程锁对象
        private object processLock = new object();
        //进程对象
        private Process process;
        //Socket客户端
        private SmClient client;
        //初始化类型（程序集路径、类型全名）
        private Tuple<string, string>[] initTypes;
        //上一次访问时间（毫秒，0为不存在）
        private int lastAccess;
        //主机地址（不为空时不使用进程调用）
        private string hostAddress;
        //是否启用调试窗口（为true，在非HostClient模式下显示调试窗口）
        private bool enableDebug;
        //正在执行的调用计数
        private int executingCounter;

        #endregion

        /// <summary>
        /// hostDefined may be null. In that case initTypes and hostAddress stay null, so a process
        /// is always started and no init types run, and hostExpired keeps its field default of
        /// 300000 ms.
        /// </summary>
        internal HostClient(string tag, HostPlatform platform, HostDefined hostDefined, bool enableDebug)
        {
            this.tag = tag;
            this.platform = platform;
            if (hostDefined != null)
            {
                this.initTypes = hostDefined.InitTypes;
                this.hostAddress = hostDefined.Address;
                this.hostExpired = hostDefined.HostExpired;
            }
            this.enableDebug = enableDebug;
        }

        internal string Name
        {
            get
            {
                // Combines the tag and the enum member name, e.g. tag "abc" with HostPlatform.X64
                // gives "abc_X64".
                return string.Format("{0}_{1}", tag, Enum.GetName(typeof(HostPlatform), platform));
            }
        }

        #region 公开属性（HostName、HostExpired）

        /// <summary>
        /// 主机过期时间（毫秒）
        /// </summary>
        internal long HostExpired
        {
            get { return this.hostExpired; }
        }

        #endregion

        internal void RefreshLastAccess()
        {
            //取一个非0整数
            int ms = Environment.TickCount;
            // Environment.TickCount can be 0 when it wraps. CheckExpired reads lastAccess 0 as
            // "never accessed", so 0 is shifted to 1 to keep a real access from looking like none.
            if (ms == 0) ms = 1;
            lastAccess = ms;
        }

        #region 释放

        private void ReleaseHandle()
        {
            // Uses the same lock that CheckInit holds while it builds a connection. The two id
            // caches are cleared because their ids are only valid for the host being released.
            lock (processLock)
            {
                SmUtils.ReleaseObject(this.client);
                // The process is not killed at once. It gets ProcessStartWaitTicks (5000 ms)
                // before OnCheckProcessExit kills it if it is still running.
                DelayReleaseProcess(this.process);
                this.dicAssembly.Clear();
                this.dicType.Clear();

                this.process = null;
                this.client = null;
            }
        }

        private static void DelayReleaseProcess(Process p)
        {
            if (p != null)
            {
                object[] state = new object[2];
                state[0] = p;
                // The timer is stored in its own state array so the callback can dispose it. A
                // period of Timeout.Infinite makes it fire once.
                state[1] = new Timer(new TimerCallback(OnCheckProcessExit), state, ProcessStartWaitTicks, Timeout.Infinite);
            }
        }

        private static void OnCheckProcessExit(object state)
        {
            object[] arr = (object[])state;
            Process p = (Process)arr[0];
            Timer timer = (Timer)arr[1];
            LogUtils.LogInfo("开始强制关闭ClientHost进程。。。");
            // Errors from HasExited or Kill are swallowed, for example when the process ends
            // between the two calls. The finally block always disposes the timer and the process.
            try
            {
                if (!p.HasExited)
                {
                    p.Kill();
                }
            }
            catch
            {

            }
            finally
            {
                SmUtils.ReleaseObject(timer);
                SmUtils.ReleaseObject(p);
                LogUtils.LogInfo("强制关闭ClientHost进程成功");
            }

        }
        #endregion

        #region Check
        internal bool CheckExpired()
        {
            // Reports expiry only when no call or startup is running, hostExpired is non-negative
            // (a negative value disables expiry), no host address is configured, at least one
            // access was recorded, and the idle time exceeds hostExpired. Example: hostExpired
            // 300000, lastAccess 1000 and TickCount 302000 give 301000 > 300000, so the host is
            // expired. With a host address set it never expires, even if a process was started as
            // a fallback.
            return Thread.VolatileRead(ref executingCounter) == 0
                && this.hostExpired >= 0
                && this.hostAddress == null
                && this.lastAccess != 0
                && Environment.TickCount - this.lastAccess > this.hostExpired;
        }

        private static string clientDir;
        private static string GetClientPath(string relativePath)
        {
            if(clientDir == null)
            {
                // The base directory is read once and reused for every later path.
                clientDir = AppDomain.CurrentDomain.BaseDirectory;
            }
            // A null or empty path returns the directory itself, which CheckInit uses as the
            // host's working directory.
            if (string.IsNullOrEmpty(relativePath))
            {
                return clientDir;
            }
            return Path.Combine(clientDir, relativePath);
        }

        private string GetHostPath(HostPlatform platform)
        {
            switch (platform)
            {
                case HostPlatform.X86:
                    return GetClientPath(HostClientNameX86);
                case HostPlatform.X64:
                    return GetClientPath(HostClientNameX64);
                default:
                    return GetClientPath(HostClientName);
            }
        }

        internal bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        internal void CheckInit()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("this", "当前对象已经被释放");
            }
            RefreshLastAccess();
            // A lost peer triggers a release, so the null check below builds a new connection.
            if (this.client != null && !this.client.IsPeerExist())
            {
                ReleaseHandle();
            }
            if (this.client == null)
            {
                lock (this.processLock)
                {
                    // This is checked again inside the lock, so only one thread starts a host.
                    // Threads that waited on the lock find client already set and skip the work.
                    if (this.client == null)
                    {
                        // The counter stays raised during startup, so CheckExpired cannot report
                        // expiry while init types are still running.
                        Interlocked.Increment(ref this.executingCounter);
                        try
                        {
                            Process p = null;
                            string address;
                            // A configured address is used only if a peer already answers there.
                            // Otherwise a process is started on a new address from
                            // SmUtils.NewRefCode, and p stays null only in the attach case.
                            if (this.hostAddress != null && SmChannel.IsPeerExist(false, this.hostAddress))
                            {
                                address = this.hostAddress;
                            }
                            else
                            {
                                address = SmUtils.NewRefCode();
                                string hostPath = GetHostPath(this.platform);
                                if (!File.Exists(hostPath))
                                {
                                    throw new FileNotFoundException(string.Format("HostClient执行文件“{0}”不存在！", hostPath));
                                }
                                p = new Process();
                                p.StartInfo.WorkingDirectory = GetClientPath(null);//ClientHost的工作路径统一设置为Core根目录
                                p.StartInfo.FileName = hostPath;
                                p.StartInfo.UseShellExecute = false;
                                p.StartInfo.CreateNoWindow = true;//启用此宿主时不显示黑框
                                if (!this.enableDebug)
                                {
                                    p.StartInfo.Arguments = string.Format("/address={0}", address);
                                }
                                else
                                {
                                    p.StartInfo.Arguments = string.Format("/address={0} /debug", address);
                                }
                                p.Start();
                                //启动等待
                                int tick = 0;
                                // The loop polls every 100 ms and counts sleeps, not elapsed time.
                                // tick reaches 5100 after 51 sleeps, and the next failed check
                                // then throws, so the wait is about 5.1 s plus the time the checks
                                // take.
                                while (true)
                                {
                                    if (SmChannel.IsPeerExist(false, address))
                                    {
                                        break;
                                    }
                                    if (tick > ProcessStartWaitTicks)
                                    {
                                        // The started process is scheduled for delayed release
                                        // before the timeout is thrown, so it is not left running.
                                        DelayReleaseProcess(p);
                                        throw new TimeoutException("启用宿主程序超时！");
                                    }
                                    Thread.Sleep(100);
                                    tick += 100;
                                }
                            }
                            SmClient c = new SmClient();
                            c.Connect(address);

                            // Init types run in array order through RemoteInit. On any failure the
                            // id caches are cleared, the process is scheduled for release and the
                            // error is wrapped. process and client stay unset, so the next
                            // CheckInit starts over.
                            if (this.initTypes != null)
                            {
                                try
                                {
                                    foreach (Tuple<string, string> info in this.initTypes)
                                    {
                                        RemoteInit(c, info.Item1, info.Item2);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    //如果出现异常，则重置字典
                                    this.dicAssembly.Clear();
                                    this.dicType.Clear();
                                    DelayReleaseProcess(p);
                                    //ClientHost或cHostService执行初始化发生了异常
                                    throw new HostClientInitException("宿主程序在初始化时，出现异常：" + ex.Message, ex);
                                }
                            }
                            //最后一次调用时间记为初始化的时间，产品要求在不使用主机时，超时自动关闭主机
                            RefreshLastAccess();
                            // The fields are assigned only after init succeeds. The unlocked
                            // client check at the top can therefore never see a connection that is
                            // only half ready.
                            this.process = p;
                            this.client = c;
                        }
                        finally
                        {
                            Interlocked.Decrement(ref this.executingCounter);
                        }

                    }
                }
            }
        }

        private SmClient Client
        {
            get { return client; }
        }

        #endregion

        #region 交互

        /// <summary>
        /// Serialises the argument into a channel stream and rewinds it to position 0 so Request
        /// reads it from the start. It sends the stream with the command code and deserialises the
        /// reply. The input stream is disposed once Request returns.
        /// </summary>
        private static SmSerializableObject Invoke(SmClient client, int command, SmSerializableObject argument)
        {
            Stream sOut;
            using (Stream sIn = SmChannel.CreateStream())
            {
                SmSerializableObject.SerializeObject(sIn, argument);
                sIn.Position = 0;
                sOut = client.Request(command, sIn);
            }
            return (SmSerializableObject)SmSerializableObject.DeserializeObject(sOut);
        }

        /// <summary>
        /// Assembly ids are keyed by path, ignoring case. Type ids use the key
        /// "typeFullName,assemblyPath" with the default case-sensitive comparer.
        /// </summary>
        private Dictionary<string, int> dicAssembly = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, int> dicType = new Dictionary<string, int>();
        private long hostExpired = 5 * 60 * 1000;

        /// <summary>
        /// Cache lookups and writes take processLock, but the remote calls run outside it. Two
        /// threads that miss at the same time both query the host, and the last write wins. A
        /// missing result field yields -1, and that value is cached like any other. Example key:
        /// "Ns.Cmd,lib.dll".
        /// </summary>
        private int GetTypeId(SmClient c, string assemblyPath, string typeFullName)
        {
            int typeId;
            string typeKey = typeFullName + "," + assemblyPath;
            bool found;
            lock (this.processLock)
            {
                found = dicType.TryGetValue(typeKey, out typeId);
            }
            if (!found)
            {
                int assemblyId;
                lock (this.processLock)
                {
                    found = dicAssembly.TryGetValue(assemblyPath, out assemblyId);
                }
                if (!found)
                {
                    // The assembly path itself is sent as the assembly full name.
                    string assemblyFullName = assemblyPath;
                    SmSerializableObject argument = new SmSerializableObject();
                    argument[HostConst.FD_Assm_FullName] = assemblyFullName;
                    SmSerializableObject result = Invoke(c, HostConst.CMD_CheckAssembly, argument);
                    assemblyId = result.GetValue<int>(HostConst.FD_Res_Result, -1);
                    lock (this.processLock)
                    {
                        this.dicAssembly[assemblyPath] = assemblyId;
                    }
                }
                {
                    SmSerializableObject argument = new SmSerializableObject();
                    argument[HostConst.FD_Type_AssemblyId] = assemblyId;
                    argument[HostConst.FD_Type_FullName] = typeFullName;
                    SmSerializableObject result = Invoke(c, HostConst.CMD_CheckType, argument);
                    typeId = result.GetValue<int>(HostConst.FD_Res_Result, -1);
                }
                lock (this.processLock)
                {
                    this.dicType[typeKey] = typeId;
                }
            }
            return typeId;
        }

        /// <summary>
        /// Resolves the type id first, then asks the host to run its init for that id. The reply is
        /// ignored, and only an exception signals failure.
        /// </summary>
        private void RemoteInit(SmClient c, string assemblyFullPath, string typeFullName)
        {
            int typeId = GetTypeId(c, assemblyFullPath, typeFullName);

            SmSerializableObject argument = new SmSerializableObject();
            argument[HostConst.FD_Init_TypeId] = typeId;
            Invoke(c, HostConst.CMD_Init, argument);
        }

        /// <summary>
        /// The assembly path is normalised through HostManager before CheckInit ensures a live
        /// connection. The counter keeps CheckExpired false for the whole call, and lastAccess is
        /// refreshed even when the request throws. Returns the string result field of the reply.
        /// </summary>
        public string RemoteInvoke(bool isInMainThread, string commandAssemblyPath, string commandTypeFullName, string method, string argument)
        {
            commandAssemblyPath = HostManager.GetAssmblyFullPath(commandAssemblyPath);
            this.CheckInit();
            Interlocked.Increment(ref this.executingCounter);
            try
            {
                SmClient c = this.Client;

                int commandTypeId = GetTypeId(c, commandAssemblyPath, commandTypeFullName);

                SmSerializableObject inObj = new SmSerializableObject();
                inObj[HostConst.FD_Exec_IsMainThread] = isInMainThread;
                inObj[HostConst.FD_Exec_TypeId] = commandTypeId;
                inObj[HostConst.FD_Exec_Command] = method;
                inObj[HostConst.FD_Exec_Argument] = argument;

                SmSerializableObject outObj;
                try
                {
                    outObj = Invoke(c, HostConst.CMD_ExecCommand, inObj);
                }
                finally
                {
                    //最后一次调用时间重置为本次调用结束的时间
                    RefreshLastAccess();
                }
                return outObj.GetStringValue(HostConst.FD_Res_Result);
            }
            finally
            {
                Interlocked.Decrement(ref this.executingCounter);
            }
        }

        #endregion

        #region IDisposable 成员

        private bool isDisposed = false;
        /// <summary>
        /// The flag is set before the release so that any later CheckInit throws
        /// ObjectDisposedException instead of starting a new host.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.isDisposed = true;
            //释放当前的系统主机
            ReleaseHandle();
        }

        #endregion
    }
}
