/*
 * Finds the monitor assembly at runtime and calls its Invoker's static ShowConsole,
 * RegisterCommand and UnregisterCommand through reflection. The assembly is taken from those
 * already loaded in the AppDomain, or else loaded from PeltaLin.Monitor.dll in the current
 * directory. Each public member first reads HasMonitor, which does the lazy lookup and records the
 * outcome in initStatus. Commands registered while no monitor is found are cached in dicCommands,
 * and a thread-pool wait listens on a named system event. When any process's ShowConsole signals
 * that event, the callback repeats the lookup and replays the cached commands.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace PeltaLin.MonitorHelpers
{
    internal static class MonitorUtils
    {
        private const string MonitorAssemblyName = "PeltaLin.Monitor";
        private const string MonitorLockName = "PeltalinMonitorInitedLock";
        private const string MonitorEventName = @"Global\PeltalinMonitorResetEvent";

        /// <summary>
        /// 0 means not yet looked up, 1 means monitor found and methods resolved, and 2 means the
        /// lookup failed; a 2 stays until OnWaitResetCommands sets it back to 0.
        /// </summary>
        private static int initStatus = 0;

        private static Type instanceType;
        private static MethodInfo showConsoleMethod, registerMethod, unregisterMethod;

        /// <summary>
        /// Commands waiting for a monitor; keys compare case-insensitively, so registering "Run"
        /// then "run" keeps only the later handler. The dictionary also serves as the lock object.
        /// </summary>
        private static Dictionary<string, MonitorCommandHandler> dicCommands = new Dictionary<string, MonitorCommandHandler>(StringComparer.OrdinalIgnoreCase);

        private static void CheckInited()
        {
            if (initStatus == 0)
            {
                // The named mutex serialises the lookup across threads and across processes
                // opening the same name; the outer check of initStatus lets callers skip the mutex
                // once a result is recorded, and the inner check stops a second lookup after
                // waiting.
                using (var mutex = new Mutex(false, MonitorLockName))
                {
                    if (mutex.WaitOne())
                    {
                        try
                        {
                            if (initStatus == 0)
                            {
                                var asm = (Assembly)null;
                                var curDomain = AppDomain.CurrentDomain;
                                var asms = curDomain.GetAssemblies();
                                foreach (var item in asms)
                                {
                                    var name = item.GetName().Name;
                                    if (StringComparer.OrdinalIgnoreCase.Equals(name, MonitorAssemblyName))
                                    {
                                        asm = item;
                                        break;
                                    }
                                }
                                // Falls back to the current directory, not the executable's
                                // folder, so the result depends on the working directory at the
                                // time of the call.
                                if (asm == null)
                                {
                                    var curDir = Directory.GetCurrentDirectory();
                                    var monitor = @"PeltaLin.Monitor.dll";
                                    var monitorPath = Path.Combine(curDir, monitor);
                                    if (File.Exists(monitorPath)) asm = Assembly.LoadFile(monitorPath);
                                }
                                if (asm == null) initStatus = 2;
                                else
                                {
                                    instanceType = asm.GetType("PeltaLin.Monitor.Invoker");
                                    showConsoleMethod = GetPublicMethod(instanceType, "ShowConsole");
                                    registerMethod = GetPublicMethod(instanceType, "RegisterCommand", typeof(string), typeof(Delegate));
                                    unregisterMethod = GetPublicMethod(instanceType, "UnregisterCommand", typeof(string));
                                    initStatus = 1;
                                }
                            }
                        }
                        finally { mutex.ReleaseMutex(); }
                    }
                }
            }
        }

        private static MethodInfo GetPublicMethod(Type type, string methodName, params Type[] arguTypes)
        {
            // A call with no types already receives an empty array, so this only covers an
            // explicit null; passing exact types makes the lookup match a single overload.
            if (arguTypes == null) arguTypes = Type.EmptyTypes;
            return type.GetMethod(methodName, BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.Public, null, arguTypes, null);
        }

        private static EventWaitHandle waitHandle;
        private static WaitOrTimerCallback waitCallback;
        private static bool waitHandleRegisterd = false;
        private static void CheckWaitHandleInited()
        {
            if (waitHandle == null)
            {
                waitCallback = OnWaitResetCommands;
                // AutoReset: one Set releases one waiter, and the event then returns to
                // unsignalled.
                waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, MonitorEventName);
            }
        }
        private static void CheckWaitHandleRegistered()
        {
            if (!waitHandleRegisterd)
            {
                CheckWaitHandleInited();
                // With executeOnlyOnce and no timeout, the callback runs once when the event is
                // signalled, so the flag must be cleared and the wait registered again to keep
                // listening.
                ThreadPool.RegisterWaitForSingleObject(waitHandle, waitCallback, null, Timeout.Infinite, true);
                waitHandleRegisterd = true;
            }
        }
        private static void OnWaitResetCommands(object state, bool timedOut)
        {
            // Clearing initStatus forces a fresh lookup; if the monitor is still missing, the
            // status becomes 2 again and the wait is re-armed below.
            waitHandleRegisterd = false;
            initStatus = 0;
            CheckInited();
            if (HasMonitor)
            {
                // Replays every cached command, with its stored handler, into the newly found
                // monitor.
                foreach (var item in dicCommands) registerMethod.Invoke(null, new object[] { item.Key, item.Value });
            }
            else
                CheckWaitHandleRegistered();
        }

        public static bool HasMonitor
        {
            get {
                CheckInited();
                return initStatus == 1;
            }
        }

        public static void ShowConsole()
        {
            if (HasMonitor)
            {
                lock (dicCommands)
                {
                    CheckWaitHandleInited();
                }
                // Signals the named event before opening the console, so a process holding cached
                // commands gets to retry its lookup and register them.
                waitHandle.Set();
                showConsoleMethod.Invoke(null, null);
            }
            else
                MessageBox.Show("监控程序启动失败。");
        }

        public static void RegisterCommand(string command, MonitorCommandHandler callback)
        {
            if (HasMonitor)
                registerMethod.Invoke(null, new object[] { command, callback });
            else
            {
                lock (dicCommands)
                {
                    // Re-read under the lock because the background callback may have found the
                    // monitor since HasMonitor returned false.
                    if (initStatus == 1)
                        registerMethod.Invoke(null, new object[] { command, callback });
                    else
                    {
                        // Caches the command and arms the wait, so it is registered once another
                        // process's ShowConsole signals the event.
                        dicCommands[command] = callback;
                        CheckWaitHandleRegistered();
                    }
                }
            }
        }

        public static void UnregisterCommand(string command)
        {
            // Without a monitor the call does nothing, and dicCommands is not changed.
            if (HasMonitor)
                unregisterMethod.Invoke(null, new object[] { command });
        }
    }
}
