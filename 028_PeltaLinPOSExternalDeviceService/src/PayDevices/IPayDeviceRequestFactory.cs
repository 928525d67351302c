namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// 请求工厂
    /// </summary>
    public interface IPayDeviceRequestFactory
    {
        /// <summary>
        /// 创建退款请求
        /// </summary>
        /// <param name="payDeviceResult"></param>
        /// <returns></returns>
        PayDeviceRequest CreateRefundRequest(PayDeviceResult payDeviceResult);

        /// <summary>
        /// 创建撤销请求
        /// </summary>
        /// <param name="payDeviceResult"></param>
        /// <returns></returns>
        PayDeviceRequest CreateCancelRequest(PayDeviceResult payDeviceResult);
    }
}
