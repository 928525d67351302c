namespace PeltaLin.Infrastructure.Device
{
    /// <summary>
    /// 设备信息提供者接口
    /// </summary>
    public interface IDeviceInfoProvider
    {
        /// <summary>
        /// 获取当前设备编号
        /// </summary>
        /// <returns>设备编号字符串</returns>
        string GetDeviceId();

        /// <summary>
        /// 获取当前设备名称
        /// </summary>
        /// <returns>设备名称字符串</returns>
        string GetDeviceName();

        /// <summary>
        /// 获取当前设备短编号
        /// </summary>
        /// <returns>设备短编号数字</returns>
        int? GetShortDeviceNumber();
    }
}
