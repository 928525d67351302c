/*
 * Keeps a replaceable default IDeviceInfoManager. It is either created lazily as a
 * DefaultDeviceInfoManager under a double-checked lock or supplied through SetDefault. Its field
 * is separate from the one behind DeviceInfoManager.Instance, so setting one does not change what
 * the other returns.
 */
using System;

namespace PeltaLin.Infrastructure.Device
{
    /// <summary>
    /// DeviceInfoManager 工厂 / 注入点。
    /// 它定义了一个可配置的默认 IDeviceInfoManager 实例，Infrastructure 的消费者可以替换该实例。
    /// </summary>
    public static class DeviceInfoManagerFactory
    {
        private static readonly object _lock = new object();
        private static IDeviceInfoManager _default;

        /// <summary>
        /// 默认设备信息管理器实例，按需创建。
        /// </summary>
        public static IDeviceInfoManager Default
        {
            get
            {
                if (_default == null)
                {
                    lock (_lock)
                    {
                        if (_default == null)
                        {
                            _default = new DefaultDeviceInfoManager();
                        }
                    }
                }

                return _default;
            }
        }

        /// <summary>
        /// 设置全局默认 IDeviceInfoManager 实例。
        /// 主要用于 DI / 适配器在启动期注入实现。
        /// </summary>
        /// <param name="manager">要设置为默认的实现（不能为 null）。</param>
        public static void SetDefault(IDeviceInfoManager manager)
        {
            // Null is refused, so Default cannot hand out null after a set.
            if (manager == null) throw new ArgumentNullException(nameof(manager));
            _default = manager;
        }
    }
}
