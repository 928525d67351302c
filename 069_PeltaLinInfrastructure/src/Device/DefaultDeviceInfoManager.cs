namespace PeltaLin.Infrastructure.Device
{
    /// <summary>
    /// 默认的设备信息管理器实现
    /// 提供基础的设备信息管理功能
    /// </summary>
    public class DefaultDeviceInfoManager : IDeviceInfoManager
    {
        /// <summary>
        /// Null until SetProvider is called; every getter below then returns null instead of
        /// throwing.
        /// </summary>
        private IDeviceInfoProvider _provider;

        /// <summary>
        /// 获取当前使用的设备信息提供程序
        /// </summary>
        public IDeviceInfoProvider Provider
        {
            get { return _provider; }
        }

        /// <summary>
        /// 设置设备信息提供程序
        /// </summary>
        /// <param name="provider">设备信息提供程序实例</param>
        /// <exception cref="System.ArgumentNullException">provider 为 null 时抛出</exception>
        public void SetProvider(IDeviceInfoProvider provider)
        {
            if (provider == null)
            {
                throw new System.ArgumentNullException("provider");
            }
            // The provider can be replaced at any time; no lock is taken, so a concurrent reader
            // may see either the old or the new provider.
            _provider = provider;
        }

        /// <summary>
        /// 获取设备ID
        /// </summary>
        /// <returns>设备ID，如果提供程序未设置则返回 null</returns>
        public string GetDeviceId()
        {
            return _provider != null ? _provider.GetDeviceId() : null;
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns>设备名称，如果提供程序未设置则返回 null</returns>
        public string GetDeviceName()
        {
            return _provider != null ? _provider.GetDeviceName() : null;
        }

        /// <summary>
        /// 获取机器编号（短编号）
        /// </summary>
        /// <returns>机器编号，如果提供程序未设置则返回 null</returns>
        public int? GetShortDeviceNumber()
        {
            // Null here means "no provider", which is distinct from a provider that returns null
            // for the number.
            return _provider != null ? _provider.GetShortDeviceNumber() : null;
        }
    }
}
