/*
 * Static entry point that forwards device queries and provider setup to one shared
 * IDeviceInfoManager. Instance creates a DefaultDeviceInfoManager on first use unless SetInstance
 * has supplied another manager, and every other member reads Instance and delegates to it. Until a
 * provider is set on the default manager, GetDeviceId, GetDeviceName and GetShortDeviceNumber
 * return null. SetInstance replaces the whole manager, so a provider set before that call stays
 * with the old manager and is no longer seen.
 */
namespace PeltaLin.Infrastructure.Device
{
    /// <summary>
    /// 设备信息管理器
    /// 提供全局访问设备信息提供程序的单例实例
    /// </summary>
    public static class DeviceInfoManager
    {
        private static readonly object _lock = new object();
        private static IDeviceInfoManager _instance;

        /// <summary>
        /// 获取单例实例
        /// </summary>
        public static IDeviceInfoManager Instance
        {
            get
            {
                // The unlocked check skips the lock once a manager exists. The second check inside
                // the lock stops two first callers from each creating a default.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new DefaultDeviceInfoManager();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 设置自定义的设备信息管理器实例（在应用启动时调用）
        /// </summary>
        /// <param name="manager">设备信息管理器实例</param>
        /// <exception cref="System.ArgumentNullException">manager 为 null 时抛出</exception>
        public static void SetInstance(IDeviceInfoManager manager)
        {
            if (manager == null)
            {
                throw new System.ArgumentNullException("manager");
            }
            // Replaces any manager already held, including one that Instance created lazily.
            _instance = manager;
        }

        /// <summary>
        /// 获取当前使用的设备信息提供程序
        /// </summary>
        public static IDeviceInfoProvider Provider
        {
            get { return Instance.Provider; }
        }

        /// <summary>
        /// 设置设备信息提供程序
        /// </summary>
        /// <param name="provider">设备信息提供程序实例</param>
        /// <exception cref="System.ArgumentNullException">provider 为 null 时抛出</exception>
        public static void SetProvider(IDeviceInfoProvider provider)
        {
            Instance.SetProvider(provider);
        }

        /// <summary>
        /// 获取设备ID
        /// </summary>
        /// <returns>设备ID，如果提供程序未设置则返回 null</returns>
        public static string GetDeviceId()
        {
            return Instance.GetDeviceId();
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns>设备名称，如果提供程序未设置则返回 null</returns>
        public static string GetDeviceName()
        {
            return Instance.GetDeviceName();
        }

        /// <summary>
        /// 获取机器编号（短编号）
        /// </summary>
        /// <returns>机器编号，如果提供程序未设置则返回 null</returns>
        public static int? GetShortDeviceNumber()
        {
            return Instance.GetShortDeviceNumber();
        }
    }
}
