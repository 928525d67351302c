/*
 * Process-wide static entry point for application info: every static member forwards to one
 * IAppInfoManager held in a shared field. That manager is created lazily as a
 * DefaultAppInfoManager on first use, unless SetInstance installs another one first. The default
 * manager starts without a provider, so values come from its literal fallbacks until SetProvider
 * is called, and setters store overrides that win over the provider. Calling SetInstance after
 * other calls discards any provider and overrides held by the previous manager.
 */
using System;

namespace PeltaLin.Infrastructure.AppInfo
{
    /// <summary>
    /// 应用程序信息管理器单例类
    /// </summary>
    public static class AppInfoManager
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Null until the first Instance read or SetInstance call; it is read without the lock on
        /// the fast path.
        /// </summary>
        private static IAppInfoManager _instance;

        /// <summary>
        /// 获取默认的应用程序信息管理器实例
        /// </summary>
        public static IAppInfoManager Instance
        {
            get
            {
                // The outer check skips the lock once a manager exists; the second check inside
                // the lock stops two threads that both saw null from creating two managers.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new DefaultAppInfoManager();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 设置自定义的应用程序信息管理器实例
        /// </summary>
        /// <param name="manager">自定义的应用程序信息管理器</param>
        public static void SetInstance(IAppInfoManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            // Assigned without taking _lock, so a replacement simply takes effect for calls that
            // read Instance afterwards.
            _instance = manager;
        }

        /// <summary>
        /// 获取当前应用程序信息提供者
        /// </summary>
        public static IAppInfoProvider Provider
        {
            // With the default manager this is null until SetProvider has been called.
            get { return Instance.Provider; }
        }

        /// <summary>
        /// 设置应用程序信息提供者
        /// </summary>
        /// <param name="provider">信息提供者实例</param>
        public static void SetProvider(IAppInfoProvider provider)
        {
            Instance.SetProvider(provider);
        }

        /// <summary>
        /// 获取应用程序版本
        /// </summary>
        /// <returns>版本字符串</returns>
        public static string GetVersion()
        {
            return Instance.GetVersion();
        }

        /// <summary>
        /// 获取构建号
        /// </summary>
        /// <returns>构建号</returns>
        public static int GetBuildNumber()
        {
            return Instance.GetBuildNumber();
        }

        /// <summary>
        /// 获取应用程序名称
        /// </summary>
        /// <returns>应用程序名称</returns>
        public static string GetAppName()
        {
            return Instance.GetAppName();
        }

        /// <summary>
        /// 获取应用程序ID
        /// </summary>
        /// <returns>应用程序唯一标识</returns>
        public static string GetAppId()
        {
            return Instance.GetAppId();
        }

        /// <summary>
        /// 设置版本号
        /// </summary>
        /// <param name="version">版本字符串</param>
        public static void SetVersion(string version)
        {
            // Stored as an override on the current manager; with the default manager, null or an
            // empty string clears it and the provider value shows again.
            Instance.SetVersion(version);
        }

        /// <summary>
        /// 设置构建号
        /// </summary>
        /// <param name="buildNumber">构建号</param>
        public static void SetBuildNumber(int buildNumber)
        {
            Instance.SetBuildNumber(buildNumber);
        }

        /// <summary>
        /// 设置应用程序名称
        /// </summary>
        /// <param name="appName">应用程序名称</param>
        public static void SetAppName(string appName)
        {
            Instance.SetAppName(appName);
        }

        /// <summary>
        /// 设置应用程序ID
        /// </summary>
        /// <param name="appId">应用程序唯一标识</param>
        public static void SetAppId(string appId)
        {
            Instance.SetAppId(appId);
        }
    }
}
