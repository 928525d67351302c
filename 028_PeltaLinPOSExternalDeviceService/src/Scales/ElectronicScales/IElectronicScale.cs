using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    /// <summary>
    /// A connected scale reports weight through the Connect callback. Initialize must run before
    /// Connect. Dispose should release the connection.
    /// </summary>
    public interface IElectronicScale : IDisposable
    {
        /// <summary>
        /// 连接电子秤设备
        /// </summary>
        /// <param name="callBack">返回重量数据回调函数 包括Weigth　和Stable　Units属性</param>
        /// <param name="message">连接失败返回失败消息，视图展示</param>
        /// <returns>连接是否成功</returns>
        bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message);
        //发送电子秤设备皮重
        bool SetNetWeight(out string message);
        //清除电子秤设备皮重
        bool RestWeight(out string message);
        /// <summary>
        /// 注入称重连接所需的参数
        /// </summary>
        /// <param name="deviceSettings">电子称配置参数</param>
        void Initialize(ElectronicScaleDeviceSettings deviceSettings);
    }
}
