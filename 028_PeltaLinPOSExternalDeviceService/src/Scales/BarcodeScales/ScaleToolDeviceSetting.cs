/*
 * A serialisable record of one barcode-scale transfer job: the device address, type and maker,
 * which product data to send, and the job's progress status, message and finish time.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    /// <summary>
    /// SerializableAttribute marks the type for runtime serialization, so every property type here
    /// must itself be serializable.
    /// </summary>
    [Serializable]
    public class ScaleToolDeviceSetting
    {
        /// <summary>
        /// A numeric identifier for the job record; it is 0 until assigned.
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 单据流水号
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// The port is held both as text and as an int, and nothing here keeps the two in step.
        /// </summary>
        public string PortString { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 台秤通讯的类型
        /// </summary>
        public BarcodeScaleDeviceType DeviceType { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 设备通讯类型
        /// </summary>
        public string DeviceTypeName { get; private set; }

        /// <summary>
        /// 设备厂家
        /// </summary>
        public BarcodeScaleDeviceManufacturers DeviceManufacturers { get; set; }

        /// <summary>
        /// 0.完整商品，1.商品信息
        /// </summary>
        public int OperateType { get; set; } = 0;

        /// <summary>
        /// 售价类型 0：实际售价 1：原售价
        /// </summary>
        public int PriceType { get; set; }

        /// <summary>
        /// 下发商品数量
        /// </summary>
        public int ProductNum { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 条码解析方式
        /// </summary>
        public string BarcodeType { get; set; }
        /// <summary>
        /// nint is a native-sized integer, so its width follows the process (32 or 64 bits).
        /// </summary>
        public nint Apphandle { get; set; }

        /// <summary>
        /// 0.待处理 1.处理中 2.处理完成
        /// </summary>
        public int status { get; set; } = 0;

        /// <summary>
        /// 传输消息提示
        /// </summary>
        public string TransferMessage { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? finishedDatetime { get; set; } = null;
    }
}
