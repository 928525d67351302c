namespace PeltaLin.Infrastructure.Device
{
    /// <summary>
    /// 设备信息管理器接口
    /// </summary>
    public interface IDeviceInfoManager
    {
        /// <summary>
        /// 设备信息提供者
        /// </summary>
        IDeviceInfoProvider Provider { get; }

        /// <summary>
        /// 设置信息提供者
        /// </summary>
        /// <param name="provider">信息提供者实例</param>
        void SetProvider(IDeviceInfoProvider provider);

        /// <summary>
        /// 获取当前设备编号
        /// </summary>
        /// <returns>设备编号字符串</returns>
        string GetDeviceId();

        /// <summary>
        /// 获取当前设备短编号
        /// </summary>
        /// <returns>设备短编号数字</returns>
        int? GetShortDeviceNumber();

        /// <summary>
        /// 获取当前设备名称
        /// </summary>
        /// <returns>设备名称字符串</returns>
        string GetDeviceName();
    }
}
