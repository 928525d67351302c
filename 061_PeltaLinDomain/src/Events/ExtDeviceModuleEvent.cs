using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Event used to talk to external devices. It has no Current.
    /// </summary>
    public class ExtDeviceModuleEvent : BaseEvent<ExtDeviceModuleArgs>
    {
    }
    public class ExtDeviceModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        public ExtDeviceModuleArgs(ExtDeviceEvent deviceEvent)
        {
            DeviceEvent = deviceEvent;
        }
        /// <summary>
        /// Using an action always targets the RFID device notification.
        /// </summary>
        public ExtDeviceModuleArgs(ExtDeviceEventAction eventAction)
        {
            DeviceEvent = ExtDeviceEvent.NotifyRFIDDevice;
            DeviceEventAction = eventAction;
        }
        #endregion - Constructor -
        /// <summary>
        /// 设备类型
        /// </summary>
        public ExtDeviceEvent DeviceEvent { get; set; }
        /// <summary>
        /// 入参event
        /// </summary>
        public ExtDeviceEventAction DeviceEventAction { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 返回结果
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 回调值
        /// </summary>
        public object RetValue { get; set; }
        /// <summary>
        /// 需要发送的值
        /// </summary>
        public object SendValue { get; set; }
        /// <summary>
        /// 获取id输出后扫描输入的东西
        /// </summary>
        public Action<ExtDeviceModuleEventArgs> GetRFIDBasketDataAction { get; set; }
        /// <summary>
        /// 回调返回数据
        /// </summary>
        public Action<object> RFIDDataCallBackAction { get; set; }
        /// <summary>
        /// 设置成功返回信息
        /// </summary>
        public Action<object> SettingRFIDDataCallBackAction { get; set; }

    }

    /// <summary>
    /// 返回arg
    /// </summary>
    public class ExtDeviceModuleEventArgs
    {
        /// <summary>
        /// Lower-case names are kept as they are, presumably to match the device payload field
        /// names.
        /// </summary>
        public string version { get; set; }
        public long uid { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }
        /// <summary>
        /// 0：成功 1：条码已存在而 2：非法条码 -1：失败
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 设备签名
        /// </summary>
        public string extSign { get; set; }


    }
}
