/*
 * Wraps functions of the native module PreventPeep.dat that get and set a thread connect timeout
 * and install an exception handler. Each wrapper first checks that the module is already loaded in
 * the process, then checks that its GetVersion meets a per-feature minimum. The hasLogError flags
 * are shared by all three wrappers, so a missing module or a too-low version is logged once until
 * the state changes, not on every call.
 */
using PeltaLin.Client.Extend;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.InteropServices;

namespace PeltaLin.Infrastructure.Systems.Natives
{
    public class CustomNative
    {
        public const string SAFE_PROTECT_MODULE = "PreventPeep.dat";
        public const int THREAD_LEAST_VERSIONI = 1300;
        public const int THREAD_GET_VERSION = 1410;
        public const int EXCEPTION_FILTER_LEAST_VERSION = 1580;
        /// <summary>
        /// Index 0 records that the module was reported missing; all three wrappers set and clear
        /// it. Index 1 records that the version was reported too low for setting, and only
        /// SetThreadConnectTimeoutMills touches it.
        /// </summary>
        private static bool[] hasLogError = new bool[2];

        [DllImport(SAFE_PROTECT_MODULE)]
        static extern int GetThreadConnectTimeout();
        [DllImport(SAFE_PROTECT_MODULE)]
        static extern bool SetThreadConnectTimeout(int mills);

        [DllImport(SAFE_PROTECT_MODULE)]
        public static extern int GetVersion();

        [DllImport(SAFE_PROTECT_MODULE)]
        static extern void InstallExceptionHandler();

        /// <summary>
        /// Returns false without calling the setter when the module is not loaded or its version is
        /// below 1300. Otherwise it returns whatever the native setter returns.
        /// </summary>
        public static bool SetThreadConnectTimeoutMills(int mills)
        {
            // GetModuleHandle only finds a module that is already loaded, so the extern functions
            // are called only after the module is in the process. Calling them first would make
            // the runtime try to load the file itself.
            if (Kernel32.GetModuleHandle(SAFE_PROTECT_MODULE) == IntPtr.Zero)
            {
                if (!hasLogError[0])
                {
                    hasLogError[0] = true;
                    LoggerFactory.GetLogger().ErrorAsync($@"【{nameof(CustomNative)}】当前进程未加载模块:{SAFE_PROTECT_MODULE}");
                }
                return false;
            }
            else if (hasLogError[0])
            {
                // The module has appeared after being reported missing, so this logs once and
                // clears the flag, letting a later disappearance be logged again.
                hasLogError[0] = false;
                LoggerFactory.GetLogger().ErrorAsync($@"【{nameof(CustomNative)}】当前进程已完成加载模块:{SAFE_PROTECT_MODULE}");
            }
            if (GetVersion() < THREAD_LEAST_VERSIONI)
            {
                if (!hasLogError[1])
                {
                    hasLogError[1] = true;
                    LoggerFactory.GetLogger().ErrorAsync($@"【{nameof(CustomNative)}】当前进程模块{SAFE_PROTECT_MODULE}的版本{GetVersion()}过低，暂不生效 {nameof(SetThreadConnectTimeoutMills)}");
                }
                return false;
            }
            // Clearing the flag lets a later drop below 1300 be logged again.
            hasLogError[1] = false;
            return SetThreadConnectTimeout(mills);
        }

        /// <summary>
        /// Returns 0 both when the module is not loaded and when its version is below 1410, which
        /// is the same value a native timeout of 0 would give. This method does not change
        /// hasLogError[1].
        /// </summary>
        public static int GetThreadConnectTimeoutMills()
        {
            if (Kernel32.GetModuleHandle(SAFE_PROTECT_MODULE) == IntPtr.Zero)
            {
                if (!hasLogError[0])
                {
                    hasLogError[0] = true;
                    LoggerFactory.GetLogger().ErrorAsync($@"【{nameof(CustomNative)}】当前进程未加载模块:{SAFE_PROTECT_MODULE}");
                }
                return 0;
            }
            else if (hasLogError[0])
            {
                hasLogError[0] = false;
                LoggerFactory.GetLogger().ErrorAsync($@"【{nameof(CustomNative)}】当前进程已完成加载模块:{SAFE_PROTECT_MODULE}");
            }
            if (GetVersion() < THREAD_GET_VERSION) return 0;
            return GetThreadConnectTimeout();
        }

        /// <summary>
        /// Drops the first two decimal digits and parses the rest: 1585 gives 85, 1300 gives "00",
        /// which is 0, and any one- or two-digit value gives 0.
        /// </summary>
        private static int RemoveHighTwoDigits(int n)
        {
            string s = n.ToString();
            if (s.Length <= 2) return 0;
            return int.Parse(s.Substring(2));
        }

        /// <summary>
        /// 启用异常捕获
        /// </summary>
        public static void InitializeInstallExceptionHandler()
        {
            if (Kernel32.GetModuleHandle(SAFE_PROTECT_MODULE) == IntPtr.Zero)
            {
                if (!hasLogError[0])
                {
                    hasLogError[0] = true;
                    LoggerFactory.GetLogger().ErrorAsync($@"【{nameof(CustomNative)}】当前进程未加载模块:{SAFE_PROTECT_MODULE}");
                }
                return;
            }
            else if (hasLogError[0])
            {
                hasLogError[0] = false;
                LoggerFactory.GetLogger().ErrorAsync($@"【{nameof(CustomNative)}】当前进程已完成加载模块:{SAFE_PROTECT_MODULE}");
            }
            
            var version = GetVersion();
            // Versions below 1410 return quietly without logging. Installing the handler
            // additionally requires 1580.
            if (version < THREAD_GET_VERSION)
            {
                return;
            }

            try
            {
                // The whole version number is compared. 1585 >= 1580 installs; 1575 < 1580
                // only logs.
                int cv = RemoveHighTwoDigits(version);
                int lv = RemoveHighTwoDigits(EXCEPTION_FILTER_LEAST_VERSION);
                if (version >= EXCEPTION_FILTER_LEAST_VERSION)
                {
                    CustomNative.InstallExceptionHandler();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync($"【{nameof(InitializeInstallExceptionHandler)}】" +
                        $"Current version: {version}, EXCEPTION_FILTER_LEAST_VERSION is {EXCEPTION_FILTER_LEAST_VERSION}");
                }
            }
            catch (Exception ex)
            {
                // An exception from the native call, such as EntryPointNotFoundException when the
                // export is absent, is logged by its message instead of propagating to the caller.
                LoggerFactory.GetLogger().ErrorAsync($"【{nameof(InitializeInstallExceptionHandler)}】Error installing exception handler: {ex.Message}");
            }
            
        }
    }
}
