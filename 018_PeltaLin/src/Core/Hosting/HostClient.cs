/*
 * Runs commands in a separate helper process and talks to it through an SmClient. CheckInit lazily
 * connects, either to a registered address where a peer already listens or to a platform-specific
 * ClientHost executable it starts with a fresh address, and then sends every registered init type.
 * RemoteInvoke turns the command type into the host's assembly and type ids, caching them per
 * connection, and sends an execute request whose string result it returns. lastAccess and
 * executingCounter feed CheckExpired, which the owning manager polls to retire idle hosts.
 * ReleaseHandle drops the connection and the id caches, and kills the process after a delay if it
 * has not exited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using PeltaLin.Core;
using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core.Hosting
{
    public class HostClient : IDisposable
    {
        private const string HostClientName = "PeltaLin.ClientHost.exe";
        private const string HostClientNameX86 = "PeltaLin.ClientHost_x86.exe";
        private const string HostClientNameX64 = "PeltaLin.ClientHost_x64.exe";
        /// <summary>
        /// Serves both as the startup poll limit in milliseconds in CheckInit and as the delay
        /// before a released process is killed.
        /// </summary>
        private const int ProcessStartWaitTicks = 5000;

        private string tag;
        private HostPlatform platform;
        private object processLock = new object();
        private Process process;
        private SmClient client;
        /// <summary>
        /// Ids the connected host returned for assemblies and types. They are cleared whenever the
        /// connection is dropped, because they belong to that connection.
        /// </summary>
        private Dictionary<Assembly, int> dicAssembly = new Dictionary<Assembly, int>();
        private Dictionary<Type, int> dicType = new Dictionary<Type, int>();
        private Type[] initTypes;
        private bool isDisposed;
        /// <summary>
        /// Milliseconds of idleness before CheckExpired reports true; a negative value disables
        /// expiry.
        /// </summary>
        private long hostExpired = HostDefined.CT_Expired;
        /// <summary>
        /// TickCount of the last use. 0 means never used, and CheckExpired does not expire a client
        /// that has never been used.
        /// </summary>
        private int lastAccess;
        /// <summary>
        /// When set, the host is reached at this address instead of a spawned process, and
        /// CheckExpired never reports true.
        /// </summary>
        private string hostAddress;
        private bool enableDebug;
        /// <summary>
        /// Number of calls and initializations in progress; expiry is reported only while it is 0.
        /// </summary>
        private int executingCounter;

        /// <summary>
        /// Cached application base directory, shared by all instances.
        /// </summary>
        private static string clientDir = null;

        /// <summary>
        /// Copies the registration values at construction, so later changes to the HostDefined do
        /// not reach this instance. Without a HostDefined, the default expiry applies and no init
        /// types are sent.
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
            // For example, tag "pos" with HostPlatform.X86 yields "pos_X86".
            get { return string.Format("{0}_{1}", tag, Enum.GetName(typeof(HostPlatform), platform)); }
        }

        internal long HostExpired
        {
            get { return this.hostExpired; }
        }

        internal void RefreshLastAccess()
        {
            // Environment.TickCount can itself be 0, but 0 is reserved for "never used", so it is
            // bumped to 1.
            int tick = Environment.TickCount;
            if (tick == 0)
                tick = 1;
            lastAccess = tick;
        }

        private void ReleaseHandle()
        {
            // Takes the same lock as CheckInit, so a connection is not torn down while another
            // thread is building one.
            lock (processLock)
            {
                SmUtils.ReleaseObject(client);
                // The process is not killed here; DelayReleaseProcess gives it time to exit on its
                // own after the client is released.
                DelayReleaseProcess(process);

                dicAssembly.Clear();
                dicType.Clear();

                process = null;
                client = null;
            }
        }

        /// <summary>
        /// Schedules a one-shot check (period Infinite) 5000 ms later that kills the process if it
        /// is still running. The timer goes into its own state array so the callback can dispose
        /// it. A null process schedules nothing.
        /// </summary>
        private static void DelayReleaseProcess(Process p)
        {
            if (p != null)
            {
                object[] args = new object[2];
                args[0] = p;
                args[1] = new Timer(OnCheckProcessExit, args, ProcessStartWaitTicks, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Errors from HasExited or Kill are swallowed, so the timer
        /// and the process are still released in finally.
        /// </summary>
        private static void OnCheckProcessExit(object state)
        {
            object[] objs = (object[])state;
            Process p = (Process)objs[0];
            Timer t = (Timer)objs[1];

            LogUtils.LogInfo("开始强制关闭ClientHost进程。。。");
            try
            {
                try
                {
                    if (!p.HasExited)
                        p.Kill();
                }
                catch
                {
                }
            }
            finally
            {
                SmUtils.ReleaseObject(t);
                SmUtils.ReleaseObject(p);
                LogUtils.LogInfo("强制关闭ClientHost进程成功");
            }
        }

        internal bool CheckExpired()
        {
            // Worked example with the default 300000: lastAccess 1000 and TickCount 302000 give
            // 301000 > 300000, so the client counts as expired, provided nothing is executing,
            // expiry is non-negative, no fixed address is set and the client has been used.
            return Thread.VolatileRead(ref executingCounter) == 0 &&
                hostExpired >= 0 && hostAddress == null && lastAccess != 0 &&
                Environment.TickCount - lastAccess > hostExpired;
        }

        private static string GetClientPath(string relativePath)
        {
            // Set lazily without a lock; concurrent first calls simply assign the same directory.
            if (clientDir == null)
            {
                clientDir = AppDomain.CurrentDomain.BaseDirectory;
            }
            if (string.IsNullOrEmpty(relativePath))
                return clientDir;
            else
                return Path.Combine(clientDir, relativePath);
        }


        private string GetHostPath(HostPlatform platform)
        {
            // X86 and X64 select their dedicated executables; every other platform uses the
            // generic one.
            switch (platform)
            {
                case HostPlatform.X86:
                    return GetClientPath(HostClientNameX86);
                case HostPlatform.X64:
                    return GetClientPath(HostClientNameX64);
            }
            return GetClientPath(HostClientName);
        }

        internal bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>
        /// Called before every remote call. It throws once the client is disposed, drops a
        /// connection whose peer has gone, and builds a new one when none exists. The null check is
        /// repeated under the lock, so only one thread starts the host.
        /// </summary>
        internal void CheckInit()
        {
            if (isDisposed)
                throw new ObjectDisposedException("this", "当前对象已经被释放");

            RefreshLastAccess();

            if (client != null && !client.IsPeerExist())
                ReleaseHandle();

            if (client == null)
            {
                lock (processLock)
                {
                    if (client == null)
                    {
                        // Counted as executing, so the expiry sweep cannot retire the client while
                        // the host is still starting.
                        Interlocked.Increment(ref executingCounter);

                        try
                        {
                            Process p = null;
                            string address;
                            SmClient c;

                            // A registered address is used only if a peer is already listening
                            // there; otherwise the code starts its own process.
                            if (hostAddress != null && SmChannel.IsPeerExist(false, hostAddress))
                                address = hostAddress;
                            else
                            {
                                // Each start gets a fresh address, passed on the command line so
                                // the process listens where the client will connect.
                                address = SmUtils.NewRefCode();
                                string path = GetHostPath(platform);
                                if (!File.Exists(path))
                                    throw new FileNotFoundException(string.Format("HostClient执行文件“{0}”不存在！", path));

                                p = new Process();
                                p.StartInfo.WorkingDirectory = GetClientPath(null);
                                p.StartInfo.FileName = path;
                                p.StartInfo.UseShellExecute = false;
                                p.StartInfo.CreateNoWindow = true;
                                if (!enableDebug)
                                {
                                    p.StartInfo.Arguments = string.Format("/address={0}", address);
                                }
                                else
                                {
                                    p.StartInfo.Arguments = string.Format("/address={0} /debug", address);
                                }

                                p.Start();
                                // Polls every 100 ms. The timeout throws once ticks exceeds 5000,
                                // which is after 51 sleeps (about 5.1 s) and 52 checks.
                                int ticks = 0;
                                while (true)
                                {
                                    if (SmChannel.IsPeerExist(false, address))
                                        break;
                                    if (ticks > HostClient.ProcessStartWaitTicks)
                                    {
                                        SmUtils.ReleaseObject(p);
                                        throw new TimeoutException("启用宿主程序超时！");
                                    }
                                    System.Threading.Thread.Sleep(100);
                                    ticks += 100;
                                }
                            }

                            c = new SmClient();

                            c.Connect(address);
                            // Init types are sent in registration order. Any failure clears the id
                            // caches, schedules the new process for release (nothing to release
                            // when an existing address was used) and surfaces as
                            // HostClientInitException.
                            if (initTypes != null)
                            {
                                try
                                {
                                    foreach (Type t in initTypes)
                                        RemoteInit(c, t);
                                }
                                catch(Exception ex)
                                {
                                    dicAssembly.Clear();
                                    dicType.Clear();

                                    DelayReleaseProcess(p);
                                    throw new HostClientInitException("宿主程序在初始化时，出现异常：" + ex.Message, ex);
                                }
                            }
                            RefreshLastAccess();

                            // Published only after every step succeeded, so a failed start leaves
                            // client null and the next call tries again.
                            process = p;
                            client = c;
                        }
                        finally
                        {
                            Interlocked.Decrement(ref executingCounter);
                        }
                    }
                }
            }
        }

        private SmClient Client
        {
            get { return client; }
        }

        /// <summary>
        /// Serializes the argument into a channel stream, rewinds it so Request reads from the
        /// start, and deserializes the reply stream as an SmSerializableObject.
        /// </summary>
        private static SmSerializableObject Invoke(SmClient client, int command, SmSerializableObject argument)
        {
            Stream s;

            using (Stream argStream = SmChannel.CreateStream())
            {
                SmSerializableObject.SerializeObject(argStream, argument);
                argStream.Position = 0;

                s = client.Request(command, argStream);
            }

            return (SmSerializableObject)SmSerializableObject.DeserializeObject(s);
        }

        /// <summary>
        /// Maps a local type to the host's type id and asks the host only on a cache miss: first
        /// for the assembly id, sent by file location, then for the type id within that assembly.
        /// An id missing from a reply becomes -1. The lock guards only the dictionaries; the remote
        /// calls run outside it.
        /// </summary>
        private int GetTypeId(SmClient c, Type commandType)
        {
            int typeId;
            bool isFind;
            lock (processLock)
            {
                isFind = dicType.TryGetValue(commandType, out typeId);
            }
            if (!isFind)
            {

                Assembly a = commandType.Assembly;
                // Assemblies that have an entry point (executables) are rejected before anything
                // is sent.
                if (a.EntryPoint != null)
                    throw new ArgumentOutOfRangeException("type", string.Format("类型（{0}）所在的程序集（{1}）是exe程序集。", commandType.FullName, a.FullName));
                int asmId;
                lock (processLock)
                {
                    isFind = dicAssembly.TryGetValue(a, out asmId);
                }
                SmSerializableObject argument, result;
                if (!isFind)
                {
                    string location = a.Location;
                    argument = new SmSerializableObject();
                    argument[HostConst.FD_Assm_FullName] = location;
                    result = Invoke(c, HostConst.CMD_CheckAssembly, argument);
                    asmId = result.GetValue<int>(HostConst.FD_Res_Result, -1);
                    lock (processLock)
                    {
                        dicAssembly[a] = asmId;
                    }
                }

                argument = new SmSerializableObject();
                argument[HostConst.FD_Type_AssemblyId] = asmId;
                argument[HostConst.FD_Type_FullName] = commandType.FullName;

                result = Invoke(c, HostConst.CMD_CheckType, argument);
                typeId = result.GetValue<int>(HostConst.FD_Res_Result, -1);
                lock (processLock)
                {
                    dicType[commandType] = typeId;
                }
            }
            return typeId;
        }


        /// <summary>
        /// Tells the host to run its init step for one registered initializer type, identified by
        /// its type id.
        /// </summary>
        private void RemoteInit(SmClient c, Type initType)
        {
            int typeId = GetTypeId(c, initType);
            SmSerializableObject argument = new SmSerializableObject();
            argument[HostConst.FD_Init_TypeId] = typeId;
            Invoke(c, HostConst.CMD_Init, argument);
        }

        /// <summary>
        /// Ensures a live connection and counts itself as executing so it is not expired mid-call.
        /// It returns the Result string of the host's reply.
        /// </summary>
        public string RemoteInvoke(bool isInMainThread, Type commandType, string method, string argument)
        {
            CheckInit();
            Interlocked.Increment(ref executingCounter);

            try
            {
                SmClient c = Client;

                int typeId = GetTypeId(c, commandType);

                SmSerializableObject input = new SmSerializableObject();
                input[HostConst.FD_Exec_IsMainThread] = isInMainThread;
                input[HostConst.FD_Exec_TypeId] = typeId;
                input[HostConst.FD_Exec_Command] = method;
                input[HostConst.FD_Exec_Argument] = argument;

                SmSerializableObject so;

                try
                {
                    so = Invoke(c, HostConst.CMD_ExecCommand, input);
                }
                finally
                {
                    // Refreshed even when the request throws, so a failed call still counts as
                    // activity.
                    RefreshLastAccess();
                }

                return so.GetStringValue(HostConst.FD_Res_Result);
            }
            finally
            {
                Interlocked.Decrement(ref executingCounter);
            }
        }

        /// <summary>
        /// Explicit implementation, reached only through IDisposable. Afterwards CheckInit throws,
        /// and HostManager replaces the instance on its next lookup.
        /// </summary>
        void IDisposable.Dispose()
        {
            isDisposed = true;
            ReleaseHandle();
        }
    }
    public class HostClientInitException : Exception
    {
        public HostClientInitException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
