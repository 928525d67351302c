namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// 签购设备接口。
    /// </summary>
    public interface IPayDevice
    {
        /// <summary>
        /// 当前配置是否可用。
        /// </summary>
        bool Enable { get; }

        /// <summary>
        /// 调用设备。
        /// </summary>
        /// <param name="request"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        bool CallDevice(PayDeviceRequest request, out PayDeviceResult result);
    }
}
