/*
 * Loads the PeltaLin.Monitor assembly and calls its static Invoker methods through reflection. It
 * first looks among the assemblies already in the AppDomain, then for PeltaLin.Monitor.dll in the
 * current directory. HasMonitor triggers that lookup, and each public method checks it first.
 * Commands registered while the monitor is absent are kept in dicCommands, and a one-shot
 * thread-pool wait is placed on a named event. When that event is signaled, for example by
 * ShowConsole, OnWaitResetCommands retries the lookup and replays every kept command, or waits
 * again if the monitor is still missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace PeltaLin.MonitorHelpers
{
    internal static class MonitorUtils
    {
        private const string MonitorAssemblyName = "PeltaLin.Monitor";
        private const string MonitorLockName = "PeltalinMonitorInitedLock";
        private const string MonitorEventName = "Global\\PeltalinMonitorResetEvent";

        private static Type instanceType;
        private static MethodInfo showConsoleMethod;
        private static MethodInfo registerMethod;
        private static MethodInfo unregisterMethod;
        private static EventWaitHandle waitHandle;
        private static WaitOrTimerCallback waitCallback;

        /// <summary>
        /// 0 means not yet looked up, 1 means the monitor assembly was found and 2 means it was
        /// not. CheckInited only does work while it is 0, so a 2 stays until OnWaitResetCommands
        /// sets it back.
        /// </summary>
        private static int initStatus = 0;
        /// <summary>
        /// Keys compare ignoring case, so registering "Foo" after "foo" replaces the earlier
        /// handler.
        /// </summary>
        private static Dictionary<string, MonitorCommandHandler> dicCommands = new Dictionary<string, MonitorCommandHandler>(StringComparer.OrdinalIgnoreCase);
        private static bool waitHandleRegisterd = false;

        private static void CheckInited()
        {
            if (initStatus == 0)
            {
                // The mutex is named, so the lookup is serialized across every thread and process
                // that opens the same name.
                using (var mutex = new Mutex(false, MonitorLockName))
                {
                    if (mutex.WaitOne())
                    {
                        try
                        {
                            // Checked again inside the mutex because another thread may have
                            // finished the lookup while this one waited.
                            if (initStatus == 0)
                            {
                                Assembly monitorAssembly = null;
                                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                                {
                                    string assemblyName = assembly.GetName().Name;
                                    if (StringComparer.OrdinalIgnoreCase.Equals(assemblyName, MonitorAssemblyName))
                                    {
                                        monitorAssembly = assembly;
                                        break;
                                    }
                                }
                                if (monitorAssembly == null)
                                {
                                    string directory = Directory.GetCurrentDirectory();
                                    string fileName = "PeltaLin.Monitor.dll";
                                    string filePath = Path.Combine(directory, fileName);
                                    // Assembly.LoadFile takes an absolute path, which Path.Combine
                                    // with the current directory supplies; when the file is
                                    // absent, the status becomes 2.
                                    if (File.Exists(filePath))
                                        monitorAssembly = Assembly.LoadFile(filePath);
                                }
                                if (monitorAssembly == null)
                                {
                                    initStatus = 2;
                                }
                                else
                                {
                                    instanceType = monitorAssembly.GetType("PeltaLin.Monitor.Invoker");
                                    // GetPublicMethod returns null when no public static method
                                    // with exactly these parameter types exists, and the later
                                    // Invoke calls rely on all three being found.
                                    showConsoleMethod = GetPublicMethod(instanceType, "ShowConsole", new Type[0]);
                                    registerMethod = GetPublicMethod(instanceType, "RegisterCommand", new Type[] { typeof(string), typeof(Delegate) });
                                    unregisterMethod = GetPublicMethod(instanceType, "UnregisterCommand", new Type[] { typeof(string) });
                                    initStatus = 1;
                                }
                            }
                        }
                        finally
                        {
                            // Released in finally so that a reflection failure does not leave the
                            // mutex held by this thread.
                            mutex.ReleaseMutex();
                        }
                    }
                }
            }
        }

        private static MethodInfo GetPublicMethod(Type type, string methodName, params Type[] arguTypes)
        {
            // A null argument list is treated as no parameters, so the lookup matches a
            // parameterless overload.
            if (arguTypes == null)
                arguTypes = Type.EmptyTypes;
            return type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, arguTypes, null);
        }

        private static void CheckWaitHandleInited()
        {
            if (waitHandle == null)
            {
                // The callback and the handle are created once and reused for every later
                // registration.
                waitCallback = new WaitOrTimerCallback(OnWaitResetCommands);
                waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, MonitorEventName);
            }
        }

        private static void CheckWaitHandleRegistered()
        {
            if (!waitHandleRegisterd)
            {
                CheckWaitHandleInited();
                // A timeout of -1 waits forever and executeOnlyOnce is true, so the callback fires
                // once per registration; waitHandleRegisterd tracks whether a registration is
                // pending.
                ThreadPool.RegisterWaitForSingleObject(waitHandle, waitCallback, null, -1, true);
                waitHandleRegisterd = true;
            }
        }

        private static void OnWaitResetCommands(object state, bool timedOut)
        {
            // Cleared first because the one-shot registration has already been used, which lets
            // CheckWaitHandleRegistered add a new one below.
            waitHandleRegisterd = false;
            // Forces CheckInited to search again, so a monitor that became available since the
            // last failed lookup is picked up.
            initStatus = 0;
            CheckInited();
            if (HasMonitor)
            {
                foreach (var command in dicCommands)
                {
                    // Replays each handler that was kept while the monitor was absent.
                    registerMethod.Invoke(null, new object[] { command.Key, command.Value });
                }
            }
            else
            {
                // The monitor is still missing, so a new wait is registered for the next signal.
                CheckWaitHandleRegistered();
            }
        }

        public static bool HasMonitor
        {
            get
            {
                // Reading this property can load the assembly on first use.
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
                    // The lock keeps the handle from being created twice when ShowConsole and
                    // RegisterCommand run at the same time.
                    CheckWaitHandleInited();
                }
                // Signals the named auto-reset event, which releases one pending wait so that kept
                // commands get replayed. If nothing is waiting, the event stays signaled until a
                // wait is registered.
                waitHandle.Set();
                showConsoleMethod.Invoke(null, null);
            }
            else
            {
                // Shown when the monitor assembly could not be found.
                MessageBox.Show("监控程序启动失败。");
            }
        }

        public static void RegisterCommand(string command, MonitorCommandHandler callback)
        {
            if (HasMonitor)
            {
                registerMethod.Invoke(null, new object[] { command, callback });
            }
            else
            {
                // Status is checked again under the lock because a replay callback on another
                // thread may have found the monitor in the meantime.
                lock (dicCommands)
                {
                    if (initStatus == 1)
                    {
                        registerMethod.Invoke(null, new object[] { command, callback });
                    }
                    else
                    {
                        // Kept until a signal on the event triggers the replay.
                        dicCommands[command] = callback;
                        CheckWaitHandleRegistered();
                    }
                }
            }
        }

        public static void UnregisterCommand(string command)
        {
            // Does nothing when the monitor is absent.
            if (HasMonitor)
                unregisterMethod.Invoke(null, new object[] { command });
        }
    }
}
