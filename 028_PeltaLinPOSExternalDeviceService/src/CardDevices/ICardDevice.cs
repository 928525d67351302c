using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 读卡设备接口。
    /// </summary>
    public interface ICardDevice : IDisposable
    {
        /// <summary>
        /// 读取卡号。
        /// </summary>
        string ReadNumber(out string msg, CardDeviceSetting setting);

        /// <summary>
        /// 写入卡号。
        /// </summary>
        bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber);
    }
}
