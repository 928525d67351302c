/*
 * Contract for a scale used through a hosting service. Tare and reset commands return success with
 * a message, GetWeight returns the most recently cached reading, and an event reports changes of
 * the reading.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    /// <summary>
    /// 支持托管服务的电子称
    /// </summary>
    public interface IElectronicScaleEnableShareHostServices
    {
        bool SetNetWeight(out string message);
        bool RestWeight(out string message);
        /// <summary>
        /// 获取最近一次缓存的重量数据
        /// </summary>
        /// <returns>最近一次重量数据</returns>
        ElectronicScaleCallBackResult GetWeight();
        event EventHandler<ElectronicScaleCallBackEventArgs> ElectronicScaleCallBackResultChanged;
    }
}
